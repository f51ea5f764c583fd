/*
 * Runs the game's ad-driven rewards and interstitial ads, and keeps their counters, flags and
 * timers in PlayerPrefs. When the inventory parse finishes, it starts the ad SDK, fetches rewarded
 * and interstitial ads, registers OnIncentivizedComplete as the rewarded-ad listener, and resets
 * the daily counters once per UTC day. WatchVideoForCase and WatchVideoForExtraEarning check a
 * daily limit and a one-hour cooldown, show a rewarded video and set a flag. The listener later
 * reads that flag to grant either a random case or a double-earnings period. Update counts that
 * period down each frame, and OnApplicationFocus subtracts the time the app spent in the
 * background.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Ad manager.
/// Monetization network : Heyzap -> https://developers.heyzap.com/docs/unity_sdk_ads
/// -> Admob, Vungle(improved insentivised ads), Leadbolt, Facebook 
/// </summary>
using UnityEngine.UI;
using Heyzap;
[Singleton ("AdManager", "currencies_rdy")]
public class AdManager : ZALVITIASingletonBase<AdManager> {

	const string publisherID = "YOUR_HEYZAP_PUBLISHER_ID";
	// Seconds of double earnings that one rewarded video gives.
	const float doubleEarningDuration = 3600f;
	public override string ResourceName {
		get {
			return "AdManager";
		}
	}
	/// <summary>
	/// Shows an interstitial only when ads are allowed and one is loaded, then fetches the next one
	/// right away so it can be ready for a later call.
	/// </summary>
	public void ShowInterstitial() {

		if(DataHolder.CanShowAds && HZInterstitialAd.IsAvailable()) {		
			HZInterstitialAd.Show ();
			HZInterstitialAd.Fetch();
		}
	}


	public GameObject doubleEarningsButton;

	int _menuClickCount;


	/// <summary>
	/// ToolbarButtonPressed increments this, so every fourth toolbar press shows an interstitial
	/// and resets the count to 0. The count lives only in memory and restarts at 0 each session.
	/// </summary>
	public int MenuClickCount {
		get {
			return _menuClickCount;
		}
		set {
			_menuClickCount = value;
			if (_menuClickCount == 4) {
				ShowInterstitial();
				_menuClickCount = 0;
			}
		}
	}

	/// <summary>
	/// -1 means "not loaded yet": the getters below read PlayerPrefs on first access and cache the
	/// value, and a missing key reads as 0.
	/// </summary>
	int _doubleEarningsAwardedToday = -1;
	int _casesOpened = -1;

	public int DoubleEarningsAwardedToday {
		get {
			if (_doubleEarningsAwardedToday == -1) {
				_doubleEarningsAwardedToday = PlayerPrefs.GetInt ("doubleEarningsToday");
			}
			return _doubleEarningsAwardedToday;
		}
		set {
			_doubleEarningsAwardedToday = value;
			PlayerPrefs.SetInt ("doubleEarningsToday", _doubleEarningsAwardedToday);
			PlayerPrefs.Save ();
		}
	}


	bool _isDoubleEarningActive = false;
	/// <summary>
	/// The getter trusts the stored int (1 = active), not the field. When the stored value is 1 and
	/// the button is hidden, it shows the button and refreshes the main menu, so even a read can
	/// change the UI. The setter persists the flag and refreshes the UI in both branches.
	/// </summary>
	public bool isDoubleEarningActive {
		get {
			if (PlayerPrefs.GetInt ("isDoubleEarningActive") == 0) {
				_isDoubleEarningActive = false;
			} else if (PlayerPrefs.GetInt ("isDoubleEarningActive") == 1) {
				if (!doubleEarningsButton.activeSelf) {
					doubleEarningsButton.SetActive (true);
					ZALVITIASingletonBase<MainMenuViewController>.Instance.UpdateUI ();
				}
				_isDoubleEarningActive = true;
			}
			return _isDoubleEarningActive;
		}
		set {
			_isDoubleEarningActive = value;
			if (_isDoubleEarningActive) {
				PlayerPrefs.SetInt ("isDoubleEarningActive", 1); // 0 is false - 1 is true because playerprefs hold int's and no bool's
				PlayerPrefs.Save ();
				ZALVITIASingletonBase<MainMenuViewController>.Instance.UpdateUI ();

			} else {
				PlayerPrefs.SetInt ("isDoubleEarningActive", 0); // 0 is false - 1 is true because playerprefs hold int's and no bool's
				PlayerPrefs.Save ();
				ZALVITIASingletonBase<MainMenuViewController>.Instance.UpdateUI ();
			}
		}
	}


	/// <summary>
	/// The setter persists the count and shows an interstitial whenever the new value is a multiple
	/// of 5, e.g. at 5, 10 and 15. Setting it to 0 also triggers one, since 0 % 5 == 0.
	/// </summary>
	public int CasesOpened {
		get {
			if (_casesOpened == -1) {
				_casesOpened = PlayerPrefs.GetInt ("casesOpened");
			}
			return _casesOpened;
		}
		set {
			
			_casesOpened = value;
			PlayerPrefs.SetInt ("casesOpened", _casesOpened);
			PlayerPrefs.Save ();

			if (_casesOpened%5 == 0) {

				WatchVideoForCaseOpenings ();

			}

		}
	}

	/// <summary>
	/// Losing focus stores the current UTC time. Regaining focus with double earnings active
	/// subtracts the time since then from the timer, e.g. 600 s away with 3000 s left leaves 2400
	/// s. If no time was stored, the default is "now", so nothing is subtracted.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if (focusStatus == true) {
			// app gained focus
			// need to update timer based on playerprefs time
			if (isDoubleEarningActive) {
				string lastTimeOpenString = PlayerPrefs.GetString ("lastTimeOpenDate", DateTime.UtcNow.ToString (CultureInfo.InvariantCulture));
				DateTime lastTimeOpen = DateTime.Parse (lastTimeOpenString, CultureInfo.InvariantCulture);

				double secsPassed = (DateTime.UtcNow - lastTimeOpen).TotalSeconds;
				DoubleEarningTimer -= (float)secsPassed;
			}
		} else {
			PlayerPrefs.SetString ("lastTimeOpenDate", DateTime.UtcNow.ToString (CultureInfo.InvariantCulture));
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// The setter clamps to 0 or more, so after the first load the field never drops below 0 again
	/// and PlayerPrefs is read only once. A missing key gives 0.
	/// </summary>
	float _doubleEarningTimer = -1;
	public float DoubleEarningTimer {
		get {
			if (_doubleEarningTimer < 0) {
				_doubleEarningTimer = PlayerPrefs.GetFloat ("DoubleEarningTimer",0);
			}
			return _doubleEarningTimer;
		}
		// The setter clamps, writes the remaining time as HH:MM:SS (3600 shows 01:00:00), and on
		// reaching 0 hides the button and clears the active flag. It persists the value on every
		// call, and Update calls it every frame while the period is active.
		set {
			_doubleEarningTimer = value;
			_doubleEarningTimer = Mathf.Clamp (_doubleEarningTimer, 0, float.MaxValue);

			TimeSpan time = TimeSpan.FromSeconds (_doubleEarningTimer);
			durationText.text = string.Format("DURATION\n{0:00}:{1:00}:{2:00}",time.Hours, time.Minutes,time.Seconds);

			if (_doubleEarningTimer <= 0) {
				doubleEarningsButton.SetActive (false);
				isDoubleEarningActive = false;
			}
			PlayerPrefs.SetFloat ("DoubleEarningTimer", _doubleEarningTimer);
			PlayerPrefs.Save ();
		}
	}

	int _casesAwardedToday = -1;




	public int CasesAwardedToday {
		get {
			if (_casesAwardedToday == -1) {
				_casesAwardedToday = PlayerPrefs.GetInt ("freeCasesToday");
			}
			return _casesAwardedToday;
		}
		set {
			_casesAwardedToday = value;
			PlayerPrefs.SetInt ("freeCasesToday", _casesAwardedToday);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// A missing "last claimed" or "last reset" key falls back to this time, so it counts as long
	/// ago: cooldowns pass and a daily reset runs.
	/// </summary>
	DateTime epoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Unsubscribes so a disabled manager no longer reacts to inventory parses.
	/// </summary>
	void OnDisable() {
		Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
	}

	void OnEnable() {
		Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;
	}

	public void ToolbarButtonPressed() {
		MenuClickCount++;
	}

	/// <summary>
	/// If ads are not allowed, it returns before the SDK is started and before the daily reset
	/// check.
	/// </summary>
	void HandleEInventoryParseFinished () {
		if (!DataHolder.CanShowAds) {
			return;
		} 

		HeyzapAds.Start(publisherID, 0);

		HZIncentivizedAd.Fetch ();

		HZIncentivizedAd.SetDisplayListener(OnIncentivizedComplete);

		// INTERSTITIAL ADS
		HZInterstitialAd.Fetch ();


		string lastResetDate = PlayerPrefs.GetString ("lastResetDate",epoch.ToString(CultureInfo.InvariantCulture));


		DateTime lastResetDay = DateTime.Parse (lastResetDate, CultureInfo.InvariantCulture);

		// Compares calendar dates only, so a reset runs at most once per UTC day, e.g. last reset
		// at 23:50 yesterday and now 00:05 gives a reset.
		if (lastResetDay.Date < DateTime.UtcNow.Date) {
			Debug.Log ("@AdManager: Reset Day");
			ResetDay ();
		}
	}

	/// <summary>
	/// Counts the timer down by frame time while active. On Escape, the ad SDK gets the back press
	/// first and returns true if it used it; otherwise the app quits.
	/// </summary>
	public void Update() {
		if (isDoubleEarningActive) {
			DoubleEarningTimer -= Time.deltaTime;
		}

		if (Input.GetKeyUp (KeyCode.Escape))
		{
			if (HeyzapAds.OnBackPressed ())
				return;
			Application.Quit ();
		}
	}


	/// <summary>
	/// Ignores every ad state except completion. The two flags are checked separately, and each is
	/// cleared after its reward so a later completion doesn't grant it again. Cooldown timestamps
	/// are recorded here, when the reward is granted.
	/// </summary>
	void OnIncentivizedComplete(string adState, string adTag) {
		if (adState != "incentivized_result_complete") {
			return;
		}

		if (watchingFreeCase) {
			ZALVITIASingletonBase<ItemAwardView>.Instance.PresentViewController (Inventory.GetRandomCase ());
			CasesAwardedToday++;
			PlayerPrefs.SetString ("freecaseLastTime", DateTime.UtcNow.ToString (CultureInfo.InvariantCulture));
			watchingFreeCase = false;
		}

		if (watchingExtraEarning) {
			isDoubleEarningActive = true;
			// Assigns the full duration instead of adding to it.
			DoubleEarningTimer = doubleEarningDuration;
			DoubleEarningsAwardedToday++;
			PlayerPrefs.SetString ("freeExtraEarningLastTime", DateTime.UtcNow.ToString (CultureInfo.InvariantCulture));
			watchingExtraEarning = false;
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Stores today as the reset date, sets both claim timestamps back to the epoch so cooldowns
	/// pass, and zeroes the daily counters and the stored timer.
	/// </summary>
	void ResetDay() {
		PlayerPrefs.SetString ("lastResetDate", DateTime.UtcNow.ToString (CultureInfo.InvariantCulture));
		PlayerPrefs.SetString ("freecaseLastTime", epoch.ToString (CultureInfo.InvariantCulture));
		CasesAwardedToday = 0;
		PlayerPrefs.SetFloat ("DoubleEarningTimer", 0);
		PlayerPrefs.SetString ("freeExtraEarningLastTime", epoch.ToString (CultureInfo.InvariantCulture));
		PlayerPrefs.Save ();
		DoubleEarningsAwardedToday = 0;
	}
	public UnityEngine.UI.Text durationText;


	/// <summary>
	/// These flags are set only when a rewarded video is actually shown, and OnIncentivizedComplete
	/// reads them to choose the reward.
	/// </summary>
	bool watchingExtraEarning = false;

	bool watchingFreeCase = false;

	/// <summary>
	/// Checks run in order: already active, daily limit of 5, one-hour cooldown, then ad
	/// availability. Each failed check shows an alert and stops.
	/// </summary>
	public void WatchVideoForExtraEarning() {

		if (isDoubleEarningActive==true) {
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView ("Double Earnings are already active!");
			return;
		}


		string lastExtraEarningRedeem = PlayerPrefs.GetString ("freeExtraEarningLastTime", epoch.ToString (CultureInfo.InvariantCulture));

		DateTime lastExtraEarningDate = DateTime.Parse (lastExtraEarningRedeem, CultureInfo.InvariantCulture);


		Debug.Log ("Watch video for extra earning lastdate: " + lastExtraEarningDate.ToString ());
		Debug.Log ("Watch video for extra earning now: " + DateTime.UtcNow.ToString ());
		Debug.Log ("Watch video extra earning awarded today: " + CasesAwardedToday.ToString ());

		if (DoubleEarningsAwardedToday >= 5) {
			Debug.Log ("Admanager DoubleEarningsAwardedToday maximum reached");
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView ("You already claimed your daily limit, check back tomorrow for more double earning rewards!");
			return;
		}

		// Example: claimed at 10:00, so at 10:45 TotalHours is 0.75 and the claim is refused; from
		// 11:00 it is allowed.
		if ((DateTime.UtcNow - lastExtraEarningDate).TotalHours < 1) {
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView ("You already claimed this reward not too long ago please try again a bit later..");
			return;
		}






		if (HZIncentivizedAd.IsAvailable ()) {
			HZIncentivizedAd.Show ();
            HZIncentivizedAd.Fetch();
            watchingExtraEarning = true;
		} else {
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView ("No reward video is available at the moment please check back later !");
		}
	}

	/// <summary>
	/// Same flow as WatchVideoForExtraEarning, for a free case. Its limit check compares
	/// CasesAwardedToday to 6 by equality.
	/// </summary>
	public void WatchVideoForCase() {



		string lastCaseRedeem = PlayerPrefs.GetString ("freecaseLastTime", epoch.ToString (CultureInfo.InvariantCulture));

		DateTime lastCaseDate = DateTime.Parse (lastCaseRedeem, CultureInfo.InvariantCulture);

		Debug.Log ("Watch video for case lastdate: " + lastCaseDate.ToString ());
		Debug.Log ("Watch video for case now: " + DateTime.UtcNow.ToString ());
		Debug.Log ("Watch video case awarded today: " + CasesAwardedToday.ToString ());


		if (CasesAwardedToday == 6) {
			Debug.Log ("Admanager CasesAwardedToday maximum reached");
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView ("You already claimed your daily limit, check back tomorrow for more free cases!");
			return;

		}

		if ((DateTime.UtcNow - lastCaseDate).TotalHours < 1) {
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView ("You already claimed this reward not too long ago please try again a bit later..");
			return;
		}






		if (HZIncentivizedAd.IsAvailable ()) {
			HZIncentivizedAd.Show ();
            HZIncentivizedAd.Fetch();
            watchingFreeCase = true;
		} else {
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView ("No reward video is available at the moment please check back later !");
		}
	}
	/// <summary>
	/// CasesOpened calls this on every multiple of 5; it shows an interstitial if one is loaded and
	/// fetches the next.
	/// </summary>
	public void WatchVideoForCaseOpenings() {
		if (HZInterstitialAd.IsAvailable ()) {
			HZInterstitialAd.Show ();
            HZInterstitialAd.Fetch();   
		}
	}
}
