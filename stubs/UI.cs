// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and its event system
// (UnityEngine.EventSystems): the members the game's scripts call and the ones the host presses.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine.Events {
    /// <summary>
    /// Listeners added while Player.loading is set count as persistent here: RemoveAllListeners
    /// keeps them, and CloneFor copies them onto Instantiate's copies, repointing each target
    /// through the clone map. In Unity, AddListener never makes a persistent listener, so
    /// RemoveAllListeners there drops every listener added in code.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        // Listeners added while the scene is built are the inspector's: Instantiate copies them.
        [NonSerialized] internal List<Delegate> persistent = new List<Delegate>();

        protected void Add(Delegate listener) {
            listeners.Add(listener);
            if (Player.loading) persistent.Add(listener);
        }

        protected void Remove(Delegate listener) { listeners.Remove(listener); }

        /// Drops the listeners added while playing; the inspector's stay.
        public void RemoveAllListeners() { listeners.RemoveAll(listener => !persistent.Contains(listener)); }

        protected Delegate[] Listeners { get { return listeners.ToArray(); } }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map) {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var listener in persistent) {
                var target = listener.Target as Object;
                if ((object)target == null) continue;
                var newTarget = map.TryGetValue(target, out var mapped) ? mapped : target;
                var repointed = Delegate.CreateDelegate(listener.GetType(), newTarget, listener.Method);
                copy.listeners.Add(repointed);
                copy.persistent.Add(repointed);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() {
            foreach (UnityAction call in Listeners) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) {
            foreach (UnityAction<T0> call in Listeners) call(arg0);
        }
    }
}

namespace UnityEngine.UI {
    public class CanvasScaler : MonoBehaviour {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
    }

    public class GraphicRaycaster : MonoBehaviour { }

    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour {
        public bool interactable = true;

        public void Select() {
            if (EventSystem.current != null) EventSystem.current.selected = gameObject;
        }

        protected bool CanPress { get { return isActiveAndEnabled && interactable && CanvasGroup.Allow(transform); } }
    }

    public class Button : Selectable, ISubmitHandler {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnSubmit(BaseEventData eventData) {
            if (CanPress) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, ISubmitHandler {
        [Serializable] public class ToggleEvent : Events.UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn {
            get { return m_IsOn; }
            set {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnSubmit(BaseEventData eventData) {
            if (CanPress) isOn = !isOn;
        }
    }

    public class ScrollRect : MonoBehaviour {
        public RectTransform content;
        /// <summary>
        /// In this stub it is a plain field and setting it moves nothing, unlike Unity's
        /// ScrollRect, where setting it scrolls the content.
        /// </summary>
        public float verticalNormalizedPosition;
    }

    [Serializable]
    public class RectOffset {
        public int left, right, top, bottom;
    }

    public abstract class LayoutGroup : MonoBehaviour {
        public RectOffset padding = new RectOffset();
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class GridLayoutGroup : LayoutGroup {
        public Vector2 spacing;
        public Vector2 cellSize = new Vector2(100, 100);

        // Nothing is drawn, so there is no child size to gather: the stand-in's layout pass only calls this.
        public virtual void CalculateLayoutInputHorizontal() { }
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public static EventSystem current { get; private set; }
        internal GameObject selected;

        void OnEnable() { current = this; }
    }

    /// <summary>
    /// Its selected object is its event system's selection, the one Selectable.Select sets.
    /// </summary>
    public class BaseEventData {
        readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        public GameObject selectedObject {
            get { return eventSystem.selected; }
            set { eventSystem.selected = value; }
        }
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface ISubmitHandler : IEventSystemHandler {
        void OnSubmit(BaseEventData eventData);
    }

    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get { return (handler, data) => handler.OnSubmit(data); } }

        /// Sends the event to the target's active components that handle it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            bool handled = false;
            foreach (var component in target.GetComponents<T>()) {
                if (component is Behaviour b && !b.isActiveAndEnabled) continue;
                functor(component, eventData);
                handled = true;
            }
            return handled;
        }
    }

    public enum EventTriggerType { PointerUp, Drag }

    public class EventTrigger : MonoBehaviour {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}
