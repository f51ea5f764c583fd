// Stand-in for the Unity player: loads one scene, runs the player loop in Unity's call order, and
// gives the host (example/ and the tests) a player's hands and eyes: touch, drag, keys, the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement {
    public static class Player {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static bool loading, quitRequested, cloning;
        public static int frameCount { get; private set; }
        public static bool running { get; private set; }

        /// Unloads the last scene and starts building a new one: objects made now get no messages until StartScene.
        public static void BeginScene() {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            later.Clear();
            Resources.registered.Clear();
            DG.Tweening.DOTween.Clear();
            Heyzap.HeyzapAds.started = false;
            Input.Clear();
            frameCount = 0;
            quitRequested = false;
            loading = true;
            running = true;
        }

        /// Makes a built object a prefab asset: out of the scene, copied by Instantiate.
        public static void MakeAsset(GameObject go) {
            go.asset = true;
            roots.Remove(go);
        }

        /// The scene is loaded: every Awake and OnEnable runs, then Starts come with the first frame.
        public static void StartScene() {
            loading = false;
            foreach (var root in roots.ToArray()) Refresh(root);
        }

        public static void Frame() {
            Time.deltaTime = FrameTime;
            frameCount++;
            foreach (var mb in behaviours.ToArray()) {
                if (mb.live && !mb.started) {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (var mb in behaviours.ToArray()) {
                if (mb.live && mb.started) Send(mb, "Update");
            }
            foreach (var co in coroutines.ToArray()) {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (!Step(co)) coroutines.Remove(co);
            }
            foreach (var due in later.Where(pair => pair.Key <= frameCount).ToArray()) {
                later.Remove(due);
                Guard(due.Value);
            }
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            foreach (var mb in behaviours.ToArray()) {
                if (mb is GridLayoutGroup grid && grid.isActiveAndEnabled) Guard(grid.CalculateLayoutInputHorizontal);
            }
            foreach (var obj in toDestroy.ToArray()) DestroyNow(obj is Component c ? c.gameObject : (GameObject)obj);
            toDestroy.Clear();
            Input.Clear();
            if (quitRequested && running) Quit();
        }

        public static void Run(float seconds) {
            for (float t = 0; t < seconds && running; t += FrameTime) Frame();
        }

        /// OnApplicationQuit to every live script, the prefs written, and the loop ends.
        public static void Quit() {
            SendAll("OnApplicationQuit");
            PlayerPrefs.Save();
            running = false;
        }

        /// The game losing or regaining focus, as when the player leaves the app and returns: a phone pauses it too.
        public static void Focus(bool hasFocus) {
            SendAll("OnApplicationPause", !hasFocus);
            SendAll("OnApplicationFocus", hasFocus);
        }

        internal static void Later(int frames, Action action) {
            later.Add(new KeyValuePair<int, Action>(frameCount + frames, action));
        }

        // ---- life cycle ----

        internal static void Refresh(GameObject go) {
            if (loading || cloning || go.destroyed || go.asset && go.transform.parent == null) return;
            foreach (var component in go.components.ToArray()) {
                if (!(component is MonoBehaviour mb) || mb.destroyed) continue;
                if (go.activeInHierarchy && !mb.awoken) {
                    mb.awoken = true;
                    behaviours.Add(mb);
                    Send(mb, "Awake");
                }
                bool on = go.activeInHierarchy && mb.enabled;
                if (on && !mb.live) {
                    mb.live = true;
                    Send(mb, "OnEnable");
                }
                else if (!on && mb.live) {
                    mb.live = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Destroy(Object obj) {
            if ((object)obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(GameObject go) {
            if ((object)go == null || go.destroyed) return;
            go.dying = true;
            Refresh(go);
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.destroyed = true;
            foreach (var component in go.components) {
                component.destroyed = true;
                if (component is MonoBehaviour mb) behaviours.Remove(mb);
            }
            var parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            var co = new Coroutine(owner, routine);
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        static bool Step(Coroutine co) {
            try {
                return co.routine.MoveNext();
            }
            catch (Exception e) {
                Debug.LogError(e);
                return false;
            }
        }

        static void SendAll(string message, params object[] args) {
            foreach (var mb in behaviours.ToArray()) {
                if (mb.live) Send(mb, message, args);
            }
        }

        // A message goes to the most derived class that declares it, private ones too, as in Unity.
        static void Send(MonoBehaviour mb, string message, params object[] args) {
            var key = mb.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out var method)) {
                var types = args.Select(a => a.GetType()).ToArray();
                for (var type = mb.GetType(); type != typeof(MonoBehaviour) && method == null; type = type.BaseType) {
                    method = type.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
                }
                messages[key] = method;
            }
            if (method != null) Guard(() => method.Invoke(mb, args));
        }

        // An exception in one callback is logged and the loop goes on, as in Unity.
        internal static void Guard(Action action) {
            try {
                action();
            }
            catch (Exception e) {
                Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        // ---- the host's hands and eyes ----

        /// Finds an object by the path the screen shows: names from the root, "Name[2]" for the third of that name.
        public static GameObject Find(string path) {
            IEnumerable<Transform> level = roots.Select(root => root.transform);
            Transform found = null;
            foreach (var part in path.Split('/')) {
                var match = Regex.Match(part, @"^(.*)\[(\d+)\]$");
                var name = match.Success ? match.Groups[1].Value : part;
                int index = match.Success ? int.Parse(match.Groups[2].Value) : 0;
                found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
                if (found == null) return null;
                level = found.children;
            }
            return found == null ? null : found.gameObject;
        }

        public static string PathOf(GameObject go) {
            var t = go.transform;
            var siblings = t.parent == null ? roots.Select(r => r.transform).ToList() : t.parent.children;
            var same = siblings.Where(s => s.name == go.name).ToList();
            var part = same.Count > 1 ? go.name + "[" + same.IndexOf(t) + "]" : go.name;
            return t.parent == null ? part : PathOf(t.parent.gameObject) + "/" + part;
        }

        /// Whether a touch could reach the object: active, on an enabled canvas, under interactable groups.
        public static bool Reachable(GameObject go) {
            if (go == null || !go.activeInHierarchy) return false;
            var selectable = go.GetComponent<Selectable>();
            if (selectable != null && (!selectable.enabled || !selectable.interactable)) return false;
            if (!CanvasGroup.Allow(go.transform)) return false;
            Canvas canvas = null;
            for (var t = go.transform; t != null && canvas == null; t = t.parent) canvas = t.GetComponent<Canvas>();
            return canvas != null && canvas.enabled;
        }

        /// Taps a button or a toggle, as a touch would; false where no touch could reach it.
        public static bool Click(string path) {
            var go = Find(path);
            if (!Reachable(go) || go.GetComponent<Selectable>() == null) return false;
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) Guard(() => toggle.isOn = !toggle.isOn);
            else Guard(go.GetComponent<Button>().onClick.Invoke);
            return true;
        }

        /// Drags the object to a screen point and lets go there.
        public static bool Drag(string path, float x, float y) {
            var go = Find(path);
            var trigger = go == null ? null : go.GetComponent<EventTrigger>();
            if (!Reachable(go) || trigger == null) return false;
            Input.mousePosition = new Vector3(x, y, 0);
            var data = new PointerEventData(EventSystem.current) { selectedObject = go };
            foreach (var type in new[] { EventTriggerType.Drag, EventTriggerType.PointerUp }) {
                foreach (var entry in trigger.triggers.Where(e => e.eventID == type).ToArray()) Guard(() => entry.callback.Invoke(data));
            }
            return true;
        }

        /// Presses and releases a key within one frame.
        public static void Key(KeyCode key) {
            Input.down.Add(key);
            Frame();
        }

        /// Each enabled canvas with its visible texts and its clickable buttons by path.
        public static string Screen() {
            var text = new StringBuilder();
            foreach (var root in roots.ToArray()) {
                var canvas = root.GetComponent<Canvas>();
                if (!root.activeInHierarchy || canvas == null || !canvas.enabled) continue;
                text.AppendLine("[" + root.name + "]");
                Draw(root, text, null);
            }
            return text.ToString();
        }

        static void Draw(GameObject go, StringBuilder text, Text buttonLabel) {
            if (!go.activeInHierarchy) return;
            var label = go.GetComponent<Text>();
            if (label != null && label != buttonLabel && label.enabled && !string.IsNullOrWhiteSpace(label.text)) {
                text.AppendLine("  " + Clean(label.text));
            }
            if (go.GetComponent<Selectable>() != null && Reachable(go)) {
                buttonLabel = go.GetComponentInChildren<Text>();
                text.AppendLine("  > " + PathOf(go) + (buttonLabel == null ? "" : "  \"" + Clean(buttonLabel.text) + "\""));
            }
            if (go.GetComponent<EventTrigger>() != null && Reachable(go)) text.AppendLine("  ~ " + PathOf(go) + "  (drag)");
            foreach (var child in go.transform.children.ToArray()) Draw(child.gameObject, text, buttonLabel);
        }

        static string Clean(string text) {
            return Regex.Replace(text, "<[^>]*>", "").Replace("\n", " / ").Trim();
        }
    }
}
