// Stand-in for Unity's core types the game's scripts call: maths, Debug, Time, Input, PlayerPrefs,
// Application, Resources, textures, audio and canvases. No sound device and no renderer: sounds are
// noted on standard error, and canvases are drawn as text by the Player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
        public override bool Equals(object other) { return other is Vector2 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int Max(int a, int b) { return a > b ? a : b; }
    }

    public static class Random {
        static readonly System.Random rng = new System.Random();
        /// An int from min up to, not including, max.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    public static class Debug {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Time {
        public static float deltaTime;
    }

    public enum KeyCode { Escape, F, G, R }

    public static class Input {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        // A key pressed by the host goes down and up within its one frame.
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return down.Contains(key); }
        internal static void Clear() { down.Clear(); }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application {
        /// The data folder: the PERSISTENT_DATA_PATH setting, else a folder in the user's local data.
        public static string persistentDataPath {
            get {
                var setting = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(setting)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LootCases")
                    : setting;
            }
        }

        public static RuntimePlatform platform {
            get {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                    : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// Only prints the address on standard output; Unity's OpenURL hands it to the system
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("(opens " + url + ")"); }

        /// <summary>
        /// Only sets a flag for the Player to act on; Unity's player ends the application itself.
        /// </summary>
        public static void Quit() { Player.quitRequested = true; }
    }

    /// Kept in PlayerPrefs.json in the data folder; one type per key, as in Unity.
    public static class PlayerPrefs {
        class Store {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storeFile;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Values {
            get {
                if (store == null || storeFile != File) {
                    storeFile = File;
                    store = System.IO.File.Exists(storeFile)
                        ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(storeFile))
                        : new Store();
                }
                return store;
            }
        }

        static void Remove(string key) {
            Values.ints.Remove(key);
            Values.floats.Remove(key);
            Values.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Values.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Remove(key); Values.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); Values.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Values.strings[key] = value; }

        public static void DeleteAll() { store = new Store(); }

        /// <summary>
        /// Nothing reaches the file except through Save, and DeleteAll is no exception; Unity also
        /// writes PlayerPrefs by itself when the application quits.
        /// </summary>
        public static void Save() {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object {
        public string text { get; internal set; }
    }

    public static class Resources {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// For the host: a prefab that Load finds under this name.
        public static void Register(string name, GameObject prefab) {
            Player.MakeAsset(prefab);
            registered[name] = prefab;
        }

        /// <summary>
        /// Only names passed to Register are found, and anything else gives null; Unity loads any
        /// asset under a Resources folder by its path.
        /// </summary>
        public static Object Load(string path) { return registered.TryGetValue(path, out var asset) ? asset : null; }

        /// The text files in the Resources folder beside the build, by name.
        public static T[] LoadAll<T>(string path) where T : Object {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Any type but TextAsset gives an empty array here, while Unity returns the assets of
            // the asked type.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)new TextAsset { name = Path.GetFileNameWithoutExtension(f), text = System.IO.File.ReadAllText(f) })
                .ToArray();
        }
    }

    public class Texture2D : Object {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// Takes the size from a PNG's header; false for anything else.
        public bool LoadImage(byte[] data) {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are dropped and the sprite keeps only its texture, while a Unity
        /// sprite takes its area and pivot from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        /// <summary>
        /// Always false here, since nothing plays; Unity reports true while the source plays its
        /// clip.
        /// </summary>
        public bool isPlaying { get { return false; } }
        public void PlayOneShot(AudioClip clip) { Debug.Log("(sound: " + (clip == null ? "none" : clip.name) + ")"); }
    }

    public class Camera : Behaviour {
        /// <summary>
        /// Any active Camera in the scene counts here; Unity's Camera.main is the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public static class RectTransformUtility {
        /// Screen points are the scene's own units: the local point is the screen point less the rect's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            // The camera argument is ignored and the answer is always true; Unity uses the camera
            // to project the point onto the rectangle's plane.
            localPoint = screenPoint - rect.WorldPosition;
            return true;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour {
        public RenderMode renderMode;
        public bool pixelPerfect;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour {
        public bool interactable = true;

        /// As in Unity, a group that is not interactable, on the object or above it, stops its presses.
        internal static bool Allow(Transform t) {
            for (; t != null; t = t.parent) {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }
    }
}

namespace UnityEngine.SocialPlatforms {
    // DailyRewardManager names this namespace; the game uses nothing in it.
    internal static class Namespace { }
}
