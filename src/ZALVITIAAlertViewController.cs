/*
 * Declares two serializable UnityEvent types for string and float arguments, plus the alert dialog
 * controller. Every PresentAlertView overload ends in the seven-argument version and supplies
 * defaults on the way: no callback, forceCanvasCache true and a visible close button. That version
 * reuses masterButtonPrefab as the first button, clones it for the others under the same parent,
 * and destroys clones left from the previous alert. The callback receives the button's position in
 * the title list, so with {"Cancel", "Sell"} index 1 means Sell.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class UnityStringEvent : UnityEngine.Events.UnityEvent<string> {
}

[System.Serializable]
public class UnityFloatEvent : UnityEngine.Events.UnityEvent<float> {
}

public class ZALVITIAAlertViewController : FMGUIViewController<ZALVITIAAlertViewController> {
	public override string ResourceName {
		get {
			return "AlertViewController";
		}
	}

	public Text textBody;
    public Text windowTitleLabel;

	public Button masterButtonPrefab;
	public Button closeBtn;

	public string defaultButtonTitle = "OK";


	List<Button> createdButtons = new List<Button>();

	/// <summary>
	/// The override is left empty. PresentAlertView handles an alert already on screen itself, by
	/// closing it and presenting again.
	/// </summary>
	protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback) {
	}

	public void PresentAlertView(string message) {
		PresentAlertView(message, defaultButtonTitle);
	}

	public void PresentAlertView(string message, string buttonTitle) {
		// The window title falls back to defaultButtonTitle.
		PresentAlertView(message, buttonTitle, defaultButtonTitle);
	}

	public void PresentAlertView(string message, string buttonTitle, string windowTitle) {
		PresentAlertView(message, 1, windowTitle, new string[]{ buttonTitle}); 
	}

	public void PresentAlertView(string message, int buttonCount, string windowTitle, params string[] buttonTitle) {

		PresentAlertView (null, message, buttonCount, windowTitle, buttonTitle);
	}

	public void PresentAlertView(Action<Button, int> callback, string message, int buttonCount, string windowTitle, params string[] buttonTitle) {


		// These defaults are forceCanvasCache true and hideCloseBtn false.
		PresentAlertView (true, false, callback, message, buttonCount, windowTitle, buttonTitle);
	}

	public void PresentAlertView (bool forceCanvasCache, bool hideCloseBtn , Action<Button, int> callback, string message, int buttonCount, string windowTitle, params string[] buttonTitle) {

		// When an alert is already up, it is closed without animation and this method re-enters
		// with the same arguments.
		if (IsPresent) {

			CloseViewController (false);

			PresentAlertView (forceCanvasCache, hideCloseBtn, callback, message, buttonCount, windowTitle, buttonTitle);

			return;
		} else {

			PresentViewController ();
		}




		closeBtn.gameObject.SetActive (!hideCloseBtn);

		// At most four buttons are allowed. For example, 6 becomes 4, the extra titles are ignored
		// and the warning below is logged.
		buttonCount = Mathf.Clamp (buttonCount, 0, 4);

		textBody.text = message;

		// A null title keeps whatever title the previous alert set.
		if (windowTitle != null)
			windowTitleLabel.text = windowTitle;

        if (!masterButtonPrefab.gameObject.activeSelf) {
            masterButtonPrefab.gameObject.SetActive(true);
        }
        // The prefab is reused, so the last alert's listeners are dropped before this alert's are
        // added.
        masterButtonPrefab.onClick.RemoveAllListeners();

		// With zero buttons the master is hidden and the loop below does not run.
		if (buttonCount == 0) {
			masterButtonPrefab.gameObject.SetActive (false);
		} else if (buttonCount == 1) {
			// A single-button alert closes itself even without a callback.
			masterButtonPrefab.onClick.AddListener (delegate {
				CloseViewController (true);		
			});
		} 

		// The mismatch only logs a warning. Buttons without a title get defaultButtonTitle.
		if (buttonTitle != null && buttonTitle.Length != buttonCount) {
			Debug.LogWarning ("You didn't provide title for the same count of buttons you initialized!");
		}

		// Only clones are destroyed. The master stays in the hierarchy for reuse.
		if (createdButtons.Count > 0) {
			foreach(Button btn in createdButtons){
				Destroy (btn.gameObject);
			}

			createdButtons = new System.Collections.Generic.List<Button> ();
		}

		Button[] buttonsArr = new Button[buttonCount];


		for (int i = 0; i < buttonCount; i++) {

			//if first pass set the master's ref
			if (i == 0) {
				// Index 0 is the master itself, so it keeps its place in the layout.
				buttonsArr [i] = masterButtonPrefab;
			} else {
				//instantiate a new btn object
				buttonsArr[i] = Instantiate(masterButtonPrefab);
				createdButtons.Add (buttonsArr[i]);
				// Passing false to SetParent keeps the clone's local transform values under the
				// master's parent.
				buttonsArr[i].transform.SetParent(masterButtonPrefab.transform.parent,false);
			}


			//set title

			if (buttonTitle.Length > i && buttonTitle[i] != null) {
				buttonsArr [i].GetComponentInChildren<Text> ().text = buttonTitle [i];
			} else {
				buttonsArr [i].GetComponentInChildren<Text> ().text = defaultButtonTitle;
			}


			//add callback to each btn if exists
			if (callback != null) {
				Button btn = buttonsArr [i];
				// The loop variable is copied so that each closure captures its own index rather
				// than one shared i.
				int btnIndex = i;

				// The delegate is declared before it is assigned so its body can refer to itself
				// when removing the listener.
				UnityEngine.Events.UnityAction del = null;
				// The alert closes before the callback runs, so an alert the callback presents stays
				// open, and the listener removes itself so it runs only once.
				del = delegate {
					CloseViewController(false);

					callback (btn, btnIndex);

					btn.onClick.RemoveListener(del);
				};

				btn.onClick.AddListener (del);
			}
		}


	}
}
