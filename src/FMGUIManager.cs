/*
 * Keeps static, shared bookkeeping of which screens are open and arbitrates between them when one
 * opens or closes. Each view controller registers itself before it changes state, and the manager
 * subscribes to that controller's opened and closed events. When a controller opens, the manager
 * either closes the other active controllers that are not StayOpen, or makes them
 * non-interactable. It then raises its own opened event and adds the controller to the active
 * list. When a controller closes, the manager unsubscribes from it, restores interaction on the
 * controllers that remain, and raises its closed event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMGUIManager : MonoBehaviour {
    private static CanvasGroup[] otherCanvases = null;
    private static bool needToInitCanvases;
    public static int currentViewControllersActive;

    /// <summary>
    /// Holds the enable flag from the most recent SetInteractionForOtherCanvases call.
    /// </summary>
    public static bool UiInteractionEnabled = true;
    
    /// <summary>
    /// FMGUIViewController.PresentViewController checks this flag; while it is false, presenting
    /// only logs a warning and returns.
    /// </summary>
    public static bool CanPresentViewControllers = true; 
    
    /// <summary>
    /// Controllers are added in OnViewControllerOpened after the events fire, and removed in
    /// UnRegisterViewController.
    /// </summary>
    public static List<IViewController> activeViewControllers = new List<IViewController>();
    /// <summary>
    /// Every controller ever registered, with no duplicates; UnRegisterViewController never removes
    /// entries from it.
    /// </summary>
    public static List<IViewController> allViewControllers = new List<IViewController>();

    public static event Action<IViewController> EViewControllerOpened;
    public static event Action<IViewController> EViewControllerClosed;

    /// <summary>
    /// Handlers are attached whenever the controller is not in the active list, and
    /// UnRegisterViewController detaches them when it leaves that list, so a normal present and
    /// close pairs one subscribe with one unsubscribe.
    /// </summary>
    public static void RegisterViewController(IViewController viewController) {
        if (!activeViewControllers.Contains(viewController)) {
            viewController.EViewControllerOpened += OnViewControllerOpened;
            viewController.EViewControllerClosed += OnViewControllerClosed;
        }

        if (!allViewControllers.Contains(viewController)) {
            allViewControllers.Add(viewController);
        }

        SortViewControllers();
    }

    public static void UnRegisterViewController(IViewController viewController) {
        // Only controllers in the active list are unsubscribed; a registered controller that never
        // reported opening keeps its handlers.
        if (activeViewControllers.Contains(viewController)) {
            activeViewControllers.Remove(viewController);
            activeViewControllers.TrimExcess();

            viewController.EViewControllerOpened -= OnViewControllerOpened;
            viewController.EViewControllerClosed -= OnViewControllerClosed;
        }
    }

    private static void OnViewControllerClosed(IViewController vc) {
        UnRegisterViewController(vc);

        // The remaining controllers get SetInteraction(true, false), which makes them interactable
        // and enables their canvases; with none left, only the shared flag goes back to true.
        if (activeViewControllers.Count > 0) {
            SetInteractionForOtherCanvases(true, activeViewControllers.ToArray(), false);
        }
        else {
            SetInteractionForOtherCanvases(true, null, true);
        }
        if (EViewControllerClosed != null) {
            EViewControllerClosed(vc);
        }
    }

    private static void OnViewControllerOpened(IViewController vc) {
        // Closing in a loop can change activeViewControllers through the close events, so the
        // walk goes over a copy taken before the first close.
        if (vc.CloseOtherActiveViewControllers && activeViewControllers.Count > 0) {
            var others = activeViewControllers.ToArray();
            for (int i = 0; i < others.Length; i++) {
                if(others[i].StayOpen) continue;
                others[i].CloseViewController();
            }
            if (EViewControllerOpened != null) {
                EViewControllerOpened(vc);
            }
            // vc is added only after the loop, so it is never in the copy and never closes itself;
            // this branch does not consult DisableOtherUIElements.
            activeViewControllers.Add(vc);
            return;
        }

        if (vc.DisableOtherUIElements) {
            // The other active controllers stay drawn but stop taking input, because the manager
            // passes hide as false.
            SetInteractionForOtherCanvases(false, activeViewControllers.FindAll(x => x != vc).ToArray());
        }
        if (EViewControllerOpened != null) {
            EViewControllerOpened(vc);
        }
        activeViewControllers.Add(vc);
    }

    public static bool IsViewControllerTypePresent<T>() {
        for (int i = 0; i < activeViewControllers.Count; i++) {
            // The type must match exactly, so an instance of a subclass of T does not count.
            if (activeViewControllers[i].GetType() == typeof (T)) return true;
        }
        return false;
    }

    private static void SortViewControllers() {
    }

    ////////////////////////////////////////////
    /// 
    /// UGUI METHODS
    /// 
    /////////////////////////////////////////

    public static void SetInteractionForOtherCanvases(bool enable, IViewController[] controllers) {
        SetInteractionForOtherCanvases(enable, controllers, true);
    }

    /// <summary>
    /// Sets the shared flag, then calls SetInteraction(enable, false) on each given controller; a
    /// null or empty array only sets the flag.
    /// </summary>
    public static void SetInteractionForOtherCanvases(bool enable, IViewController[] controllers, bool includeLegacy) {
        UiInteractionEnabled = enable;

        if (controllers != null && controllers.Length > 0) {
            for (int i = 0; i < controllers.Length; i++) {
                controllers[i].SetInteraction(enable, false);
            }
        }
    }
}
