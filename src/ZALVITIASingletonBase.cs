/*
 * Provides one lazily created instance per type T. Instance returns null after the application
 * starts quitting. Otherwise, under a lock, it reuses the cached instance, then any T already in
 * the scene, and only then creates a temporary T whose loadPrefab instantiates the Resources
 * prefab named ResourceName and caches that prefab's T component.
 */
using UnityEngine;


public abstract class ZALVITIASingletonBase<T> : MonoBehaviour where T : ZALVITIASingletonBase<T>, new() {
  private static object _lock = new object();
  private static T _instance;
  public bool persistThroughScenes;
  /// <summary>
  /// Static and shared by all instances of this T; any instance's OnApplicationQuit sets it, and
  /// nothing here resets it.
  /// </summary>
  private static bool applicationIsQuitting = false;
  public abstract string ResourceName { get; }



  public void loadPrefab() {
    // The prefab's root must carry a T component; the clone is renamed, and it survives scene
    // loads only when its own persistThroughScenes is set.
    _instance = (Instantiate(Resources.Load(ResourceName)) as GameObject).GetComponent<T>();
    _instance.gameObject.name = ("Singleton_" + ResourceName);
    if(_instance.persistThroughScenes) DontDestroyOnLoad(_instance.gameObject);
  }
  
  public static T Instance {
    get {
      // Just in case instance is queried after it has been destroyed on application quit
      if (applicationIsQuitting) {
        Debug.LogWarning("[Singleton] Instance '"+ typeof(T) +
          "' already destroyed on application quit." +
          " Won't create again - returning null.");
        return null;
      }

      lock(_lock) {
        if (_instance == null) {
          T parentInstance = GameObject.FindObjectOfType<T>();
          if (parentInstance == null) {
            // This temporary object only serves to call loadPrefab, which overwrites _instance
            // with the prefab's component.
            _instance = new T();
            _instance.loadPrefab();
          }
          else {
            _instance = parentInstance;
            if(_instance.persistThroughScenes) DontDestroyOnLoad(_instance.gameObject);
            return _instance;
          }
        }
        return _instance;
      }
    }
  }

  public void OnApplicationQuit() {
    applicationIsQuitting = true;
  }
}
