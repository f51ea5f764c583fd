/*
 * Base class for a canvas-based screen, one singleton per concrete type through
 * ZALVITIASingletonBase. Init caches the required components and configures the canvas once.
 * PresentViewController runs Init lazily, registers with FMGUIManager, records the instance in a
 * static list per type, and calls SetViewState(true). That call raises the opened event the
 * manager listens to, and the screen may then scale up with a DOTween tween. CloseViewController
 * reverses this: it may scale the screen to zero, then calls SetViewState(false), which raises the
 * closed event and can destroy the object. Registration must come before SetViewState, or the
 * manager misses the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This UI system works on RectTransform, so all actions are pretty much for UI elements.
/// </summary>
/// <typeparam name="T">The concrete view controller type.</typeparam>
[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(Canvas)),
 RequireComponent(typeof(CanvasGroup)), RequireComponent(typeof(CanvasScaler)),
 RequireComponent(typeof(GraphicRaycaster))]
public class FMGUIViewController<T> : ZALVITIASingletonBase<T> , IViewController
    where T : FMGUIViewController<T>, new() {
    
    /// <summary>
    /// Init stores the chosen value in ViewPriority.
    /// </summary>
    public enum ViewControllerPriority {
        NORMAL,
        HIGH
    }

    /// <summary>
    /// The RectTransform that the open and close tweens scale and that SetViewSize resizes;
    /// CacheComponents falls back to this object's own RectTransform when none is assigned.
    /// </summary>
    public RectTransform ParentUIElement;
    protected Vector2 viewSize;
    protected CanvasScaler m_canvasScaler;
    protected GraphicRaycaster m_raycaster;
    protected CanvasGroup m_canvasgroup;
    protected Canvas m_canvas;
    protected RectTransform m_transform;
    /// <summary>
    /// Static per closed generic type, so all instances of one concrete controller share this list.
    /// </summary>
    protected static List<T> subViews = new List<T>();
    /// <summary>
    /// Mirrors subViews.Count after every AddOrRemoveSubview call.
    /// </summary>
    public int subviewsCount = 0;
    public bool disableOtherUIElements = true;
    public bool IsRootViewController = false;
    /// <summary>
    /// When this is true, opening this controller makes the manager close the other active
    /// controllers that are not StayOpen, and a close without animation defers its state change by
    /// one frame.
    /// </summary>
    public bool closeOtherActiveViewControllers = false;
    /// <summary>
    /// When this is true, SetViewState(false) removes the closed subscribers and destroys the
    /// GameObject.
    /// </summary>
    public bool RemoveInstanceAfterClose = false;
    /// <summary>
    /// When this is true, each present clones this object with Instantiate and tracks the clone in
    /// subViews, while SetViewState and the animation still act on this object.
    /// </summary>
    public bool allowMultipleInstances = false;
    public bool stayOpen = false;

    public bool AnimateViewController = true;

    /// <summary>
    /// Uses the runtime type name, so the singleton base loads a Resources prefab named after the
    /// concrete class.
    /// </summary>
    public override string ResourceName {
        get { return this.GetType().Name; }
    }

    public void SetInteraction(bool enable) {
        SetInteraction(enable, true);
    }

    /// <summary>
    /// The null checks let this run before Init has cached anything; hide true disables the canvas,
    /// and the one-argument overload always hides.
    /// </summary>
    public void SetInteraction(bool enable, bool hide) {
        if (m_canvasgroup != null) m_canvasgroup.interactable = enable;
        if (m_canvas != null) m_canvas.enabled = !hide;
    }

    public event Action<IViewController> EViewControllerOpened;
    public event Action<IViewController> EViewControllerClosed;
    public ViewControllerPriority ViewPriority { get; private set; }
    
    public bool DisableOtherUIElements {
        get { return disableOtherUIElements; }
    }

    /// <summary>
    /// Only SetViewState writes this; it guards CloseViewController and picks the branch in
    /// PresentViewController.
    /// </summary>
    public bool IsPresent {
        get; set;
    }

    public bool CloseOtherActiveViewControllers {
        get { return closeOtherActiveViewControllers; }
    }
        
    /// <summary>
    /// Precondition for this property and IsInteractable: Init must have cached m_canvas and
    /// m_canvasgroup, which they use without null checks.
    /// </summary>
    public bool IsVisible {
        get { return m_canvas.enabled; }
        private set { m_canvas.enabled = value; }
    }

    public bool IsInteractable {
        get { return m_canvasgroup.interactable; }
        set { m_canvasgroup.interactable = value; }
    }

    public bool StayOpen {
        get {
            return stayOpen;
        }
    }
    private bool wasInitialized = false;

    private void Awake() {
        // A root controller presents itself on wake; PresentViewController then runs the default
        // Init.
        if (IsRootViewController) {
            PresentViewController();
        }
    }

    protected virtual void Init() {
        // The overloads fill in defaults: zero size, ScaleWithScreenSize, ScreenSpaceOverlay,
        // pixelPerfect true and NORMAL priority.
        Init(Vector2.zero);
    }

    protected void Init(Vector2 viewSize) {
        Init(viewSize, CanvasScaler.ScaleMode.ScaleWithScreenSize, RenderMode.ScreenSpaceOverlay);
    }

    protected void Init(Vector2 viewSize, CanvasScaler.ScaleMode scaleMode, RenderMode rendermode) {
        Init(viewSize, scaleMode, rendermode, true, ViewControllerPriority.NORMAL);
    }

    /// <summary>
    /// 
    /// 
    /// </summary>
    /// <param name="viewSize">Set to a default value if you wish canvas to scale your view.</param>
    /// <param name="scaleMode">[ScaleWithScreenSize(), ConstantPixelSize(), ConstantPhysicalSize()]</param>
    /// <param name="rendermode">Rendermode to use [CameraSpace,WorldSpace,ScreenSpace]</param>
    /// <param name="pixelPerfect">For pixel alignment when rendering in ScreenSpaceCamera.</param>
    /// <param name="priority">
    /// Use Low/Normal if you want the current viewcontroller to be presented under the that of a High priority viewcontroller. Else, use High.
    /// </param>
    protected virtual void Init(Vector2 viewSize, CanvasScaler.ScaleMode scaleMode, RenderMode rendermode, bool pixelPerfect, ViewControllerPriority priority) {
        // Only the first Init has any effect; later calls with other parameters return here.
        if (wasInitialized) {
            return;
        }
        DOTween.Init(true, true, LogBehaviour.Default);
        this.CacheComponents();
        this.SetCanvasModes(scaleMode, rendermode, pixelPerfect);
        this.ViewPriority = priority;
        // Vector2.zero means the RectTransform keeps its current size.
        if (viewSize != Vector2.zero) {
            this.SetViewSize(viewSize);
        }
        this.wasInitialized = true;
        Debug.LogWarning(string.Format("Initialized successfully with params:\nviewsize:{0}\nscaleMode:{1}\nrendermode:{2}\npixelperfect:{3}\npriority:{4}",
                viewSize, scaleMode, rendermode, pixelPerfect,priority));
    }

    private void OnDisable() {
        // Disabling the object closes it at once without animation, which fires the closed event
        // and may destroy the object; nothing happens if it is not present.
        CloseViewController(false);
    }

    /// <summary>
    /// Acts as a toggle, so calling it twice with the same view leaves the list as it was.
    /// </summary>
    protected void AddOrRemoveSubview(T view) {
        if (subViews.Contains(view)) {
            subViews.Remove(view);
        }
        else {
            subViews.Add(view);
        }
        subviewsCount = subViews.Count;
    }

    public virtual void PresentViewController() {
        PresentViewController(AnimateViewController);
    }

    public virtual void PresentViewController(bool withAnimation) {
        PresentViewController(withAnimation, null);
    }

    public virtual void PresentViewController(bool withAnimation, Action finishedCallback) {
        if (!FMGUIManager.CanPresentViewControllers) {
            Debug.LogWarning("--- WARNING! -- You are trying to present a viewcontroller but CanPresentViewControllers is set to false.\n" + "Please check if this behaviour is desired, if not then set it to true in FMGUIManager! ");
            return;

        }
        
        // After the lazy Init, the recursive call passes this check because wasInitialized is now
        // true.
        if (!wasInitialized) {
            
            Debug.LogWarning("Was not initialized before calling default Init overload");
            Init();
            PresentViewController(withAnimation, finishedCallback);
            return;
        }
        
        // Registering first makes sure the manager is already subscribed when SetViewState raises
        // the opened event.
        FMGUIManager.RegisterViewController(this);

        // For example, a single-instance screen not yet present tracks itself, a multi-instance
        // screen tracks a new clone, and a single-instance screen already present goes to
        // AlreadyPresentedDefaultBehaviour.
        if (!IsPresent && !allowMultipleInstances) {
            AddOrRemoveSubview(this as T);
        }
        else if (allowMultipleInstances) {
            T view = Instantiate(this) as T;
            AddOrRemoveSubview(view);
        }
        else {
            Debug.LogWarning("Viewcontroller" + this.name + " already open running AlreadyPresentedDefaultBehaviour(), overwrite it if you want a different behaviour when a specific viewcontroller is presented already and allowmultipleinstances is not true");
            AlreadyPresentedDefaultBehaviour(withAnimation, finishedCallback);
            return;
        }

        SetViewState(true);
        // Without animation the screen is shown at full scale at once and finishedCallback runs
        // right away.
        if (withAnimation) {
            DefaultOpenAnimation(delegate {
                if (finishedCallback != null) {
                    finishedCallback();
                }
            });
        }
        else {
            this.ParentUIElement.localScale = Vector3.one;
            if (finishedCallback != null) {
                finishedCallback();
            }
        }
    }

    /// <summary>
    /// By default this closes the screen without animation, so presenting an open single-instance
    /// screen acts as a toggle.
    /// </summary>
    protected virtual void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback) {
        CloseViewController(false);
    }

    public void CloseViewController() {
        CloseViewController(AnimateViewController);
    }

    public virtual void CloseViewController(bool withAnimation) {
        CloseViewController(withAnimation, null);
    }

    public virtual void CloseViewController(bool withAnimation, Action finishedCallback) {
        // An animated close leaves IsPresent true until its tween completes.
        if (!IsPresent)
            return;

        if (withAnimation) {
            DefaultCloseAnimation(delegate {
                SetViewState(false);
                if (finishedCallback != null) {
                    finishedCallback();
                }
            });
        }
        else {
            // A close animation still running here is stopped, so it does not end the screen a
            // second time. With CloseOtherActiveViewControllers, state changes a frame later; the
            // callback runs before that.
            DOTween.Kill(this.ParentUIElement);
            // StartCoroutine needs an active, enabled object, so a close from OnDisable falls
            // through to the immediate SetViewState.
            if (CloseOtherActiveViewControllers && isActiveAndEnabled) {
                StartCoroutine(SetViewStateNextFrame(false));
            }
            else {
                SetViewState(false);
            }
            if (finishedCallback != null) {
                finishedCallback();
            }
        }
        // This runs right away in both branches, before any deferred state change, and removes the
        // entry that PresentViewController added.
        AddOrRemoveSubview(this as T);
    }

    IEnumerator SetViewStateNextFrame(bool enabled) {
        // Yielding null resumes on the next frame.
        yield return null;
        SetViewState(enabled);
    }

    public void SetSortOrder(int sortOrder) {
        // Needs m_canvas from Init; a canvas with a higher sorting order draws above one with a
        // lower order.
        m_canvas.sortingOrder = sortOrder;
    }

    /// <summary>
    /// The RequireComponent attributes on the class make Unity add these components, so each lookup
    /// finds one.
    /// </summary>
    void CacheComponents() {
        m_transform = base.transform.GetComponent<RectTransform>();
        m_canvasScaler = base.transform.GetComponent<CanvasScaler>();
        m_raycaster = base.transform.GetComponent<GraphicRaycaster>();
        m_canvasgroup = base.transform.GetComponent<CanvasGroup>();
        m_canvas = base.transform.GetComponent<Canvas>();

        if (ParentUIElement == null) {
            ParentUIElement = base.transform.GetComponent<RectTransform>();
            if (ParentUIElement == null) {
                Debug.LogError("ParentUIElement can't be null!");
            }
        }
    }

    protected virtual void SetCanvasModes(CanvasScaler.ScaleMode scalemode, RenderMode rendermode, bool pixelPerfect) {
        this.m_canvasScaler.uiScaleMode = scalemode;
        this.m_canvas.renderMode = rendermode;
        this.m_canvas.pixelPerfect = pixelPerfect;
    }

    protected virtual void SetViewState(bool enabled) {
        // Flags change before the events fire, so handlers already see the new IsPresent; the
        // manager's handlers run first, then the subclass hook.
        this.IsVisible = enabled;
        this.IsInteractable = enabled;
        this.IsPresent = enabled;
        if (enabled) {
            if (EViewControllerOpened != null) {
                EViewControllerOpened(this);
            }
            OnViewControllerOpened();
        }
        else {
            if (EViewControllerClosed != null) {
                EViewControllerClosed(this);
            }
            OnViewControllerClosed();
            if (RemoveInstanceAfterClose) {
                // Destroy all the references.
                if (EViewControllerClosed != null) {
                    // Each closed subscriber is removed one by one through GetInvocationList
                    // before the object is destroyed; Unity carries out Destroy at the end of the
                    // frame.
                    foreach (var action in EViewControllerClosed.GetInvocationList()) {
                        EViewControllerClosed -= action as Action<IViewController>;
                    }
                }
                Destroy(this.gameObject);
            }
        }
       
    }
    
    protected virtual void OnViewControllerOpened() {}
    protected virtual void OnViewControllerClosed() {}
    /// <summary>
    /// Sets width, then height, relative to the current anchors, and stores the size in viewSize.
    /// </summary>
    protected virtual void SetViewSize(Vector2 size) {
        this.ParentUIElement.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        this.ParentUIElement.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        this.viewSize = size;
    }

    /// <summary>
    ///  Custom animation method for this UI Design. Decides the behaviour for the type of ViewController.
    /// </summary>
    protected virtual void DefaultOpenAnimation() {
        DefaultOpenAnimation(null);
    }

    protected virtual void DefaultOpenAnimation(TweenCallback finishedCallback) {
        // Only this screen's own tweens are stopped, so a close still running here never ends
        // it later; other screens' animations run on and complete.
        DOTween.Kill(this.ParentUIElement);

        // Every open animation starts from zero scale, even if an earlier close stopped partway.
        if (this.ParentUIElement.localScale != Vector3.zero)
            this.ParentUIElement.localScale = Vector3.zero;

        // The tween scales from zero to one over 0.25 seconds; SetTarget ties it to
        // ParentUIElement so DOTween.Kill(ParentUIElement) can find it.
        var tweener = DOTween.To(() => this.ParentUIElement.localScale, (x) => this.ParentUIElement.localScale = x, Vector3.one, 0.25f).SetTarget(this.ParentUIElement);
        if (finishedCallback != null) {
            tweener.OnComplete(finishedCallback);
        }
    }

    protected virtual void DefaultCloseAnimation() {
        DefaultCloseAnimation(null);
    }

    protected virtual void DefaultCloseAnimation(TweenCallback finishedCallback) {
        // Stopping an open tween here means a screen closed mid-open shrinks from its partial
        // scale; on completion the caller's callback runs SetViewState(false).
        DOTween.Kill(this.ParentUIElement);
        var tweener = DOTween.To(() => this.ParentUIElement.localScale, (x) => this.ParentUIElement.localScale = x, Vector3.zero, 0.25f).SetTarget(this.ParentUIElement);
        if (finishedCallback != null) {
            tweener.OnComplete(finishedCallback);
        }
    }
}
