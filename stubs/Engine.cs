// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): the members the game's scripts call, with Unity's life cycle and equality.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public class Object {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool Alive { get { return !destroyed; } }

        // Unity's equality: a destroyed Object, or a component on no GameObject, equals null.
        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static Object Instantiate(Object original) {
            var map = new Dictionary<Object, Object>();
            var source = original is Component c ? c.gameObject : (GameObject)original;
            // The copy wakes only when it is whole.
            Player.cloning = true;
            GameObject copy;
            try {
                copy = CloneTree(source, null, map);
                foreach (var pair in map) {
                    if (pair.Key is Component component && !(component is Transform)) CopyFields(component, pair.Value, map);
                }
            }
            finally {
                Player.cloning = false;
            }
            Player.Refresh(copy);
            return map[original];
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Instantiate((Object)original);
        }

        public static void Destroy(Object obj) { Player.Destroy(obj); }

        // One scene only: nothing to keep across scene loads.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object {
            foreach (var root in Player.roots.ToArray()) {
                if (!root.activeInHierarchy) continue;
                foreach (var found in root.GetComponentsInChildren<T>()) return found;
            }
            return null;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            go.self = source.self;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.anchoredPosition = source.transform.anchoredPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.size = source.transform.size;
            foreach (var component in source.components) {
                if (component is Transform) continue;
                var copy = (Component)Activator.CreateInstance(component.GetType());
                go.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        // Copies what Unity serializes: public and [SerializeField] fields; private state starts fresh.
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map) {
            for (var type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    if (TryCloneValue(field.GetValue(source), map, out var value)) field.SetValue(target, value);
                }
            }
        }

        static bool TryCloneValue(object value, Dictionary<Object, Object> map, out object clone) {
            clone = value;
            if (value == null || value is string || value is ValueType) return true;
            if (value is Object obj) {
                if (map.TryGetValue(obj, out var mapped)) clone = mapped;
                return true;
            }
            if (value is UnityEventBase unityEvent) {
                clone = unityEvent.CloneFor(map);
                return true;
            }
            var type = value.GetType();
            if (value is Array array) {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) {
                    if (TryCloneValue(array.GetValue(i), map, out var element)) copy.SetValue(element, i);
                }
                clone = copy;
                return true;
            }
            if (value is IList list && type.IsGenericType) {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) {
                    if (TryCloneValue(item, map, out var element)) copy.Add(element);
                }
                clone = copy;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false)) {
                clone = Activator.CreateInstance(type);
                CopyFields(value, clone, map);
                return true;
            }
            return false;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal bool asset, dying;
        readonly Transform rectTransform;

        public GameObject(string name) {
            this.name = name;
            // Every GameObject here gets a RectTransform, including ones Unity would give a plain
            // Transform, so any object's transform has a rect and an anchored position.
            rectTransform = new RectTransform();
            Attach(rectTransform);
            Player.roots.Add(this);
        }

        public Transform transform { get { return rectTransform; } }
        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy {
            get {
                if (destroyed || dying || !self) return false;
                var parent = rectTransform.parent;
                return parent == null ? !asset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (self == value) return;
            self = value;
            Player.Refresh(this);
        }

        internal void Attach(Component component) {
            component.owner = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (GetComponent(required.m_Type) == null) AddComponent(required.m_Type);
            }
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            Player.Refresh(this);
            return component;
        }

        Component GetComponent(Type type) {
            foreach (var component in components) {
                if (type.IsInstanceOfType(component)) return component;
            }
            return null;
        }

        public T GetComponent<T>() {
            foreach (var component in components) {
                if (component is T found) return found;
            }
            return default(T);
        }

        internal T[] GetComponents<T>() {
            var found = new List<T>();
            foreach (var component in components) {
                if (component is T match) found.Add(match);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) {
            if (!activeInHierarchy) return;
            foreach (var component in components) {
                if (component is T match) found.Add(match);
            }
            foreach (var child in rectTransform.children.ToArray()) child.gameObject.Collect(found);
        }
    }

    public class Component : Object {
        [NonSerialized] internal GameObject owner;

        internal override bool Alive { get { return !destroyed && (object)owner != null && !owner.destroyed; } }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }

        public override string name {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Unity keeps anchoredPosition, and the size below, on RectTransform only; here every
        /// Transform holds them and RectTransform adds nothing.
        /// </summary>
        [NonSerialized] public Vector2 anchoredPosition;
        [NonSerialized] public Vector3 localScale = Vector3.one;
        [NonSerialized] internal Vector2 size = new Vector2(100, 100);

        public enum Axis { Horizontal, Vertical }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// The rectangle always starts at (0, 0); Unity offsets its x and y by the pivot, so a
        /// centred 100 by 100 rect starts at (-50, -50).
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, size.x, size.y); } }

        /// <summary>
        /// worldPositionStays is ignored and anchoredPosition is kept, so a moved child's world
        /// position changes with its new parent; Unity, given true, adjusts the local position to
        /// hold it still. Setting the parent property goes through here as well.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays) {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Player.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Player.roots.Add(gameObject);
            Player.Refresh(gameObject);
        }

        public void SetAsLastSibling() {
            var siblings = parentTransform != null ? parentTransform.children : null;
            if (siblings == null) return;
            siblings.Remove(this);
            siblings.Add(this);
        }

        public Transform Find(string path) {
            var current = this;
            foreach (var part in path.Split('/')) {
                current = current.children.Find(child => child.name == part);
                if (current == null) return null;
            }
            return current;
        }

        // No rotation or scale in the stand-in: local and world moves are the same.
        public void Translate(Vector3 translation) {
            anchoredPosition = anchoredPosition + (Vector2)translation;
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float value) {
            if (axis == Axis.Horizontal) size.x = value;
            else size.y = value;
        }

        internal Vector2 WorldPosition {
            get { return parentTransform == null ? anchoredPosition : parentTransform.WorldPosition + anchoredPosition; }
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null) Player.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && Alive && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public readonly Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName, int order) { }
    }
}
