/*
 * A generic singleton base. The instance is found in the scene on first use and cached, and Show
 * and Hide toggle its game object.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{

    /// <summary> Instance singletonu </summary>
    private static T _instance;
    /// <summary>
    /// Cached with the instance so later calls skip the component lookup.
    /// </summary>
    private static Transform _cachedTransform;
    public static T Instance
    {
        get
        {
            // The lookup happens lazily on each access until found, so Instance stays null while
            // no object of type T is in the scene.
            Cache();
            return _instance;
        }
    }
    public static Transform CachedTransform
    {
        get
        {
            Cache();
            return _cachedTransform;
        }
    }
    /// <summary> Funkcja Awake unity </summary>
    void Awake()
    {
        // Caching early in Awake lets other scripts' Start methods find the instance cheaply.
        MonoBehaviourSingleton<T>.Cache();
    }
    /// <summary> Znalezienie singletonu </summary>
    public static void Cache()
    {
        if (_instance == null)
        {
            // FindObjectOfType returns only one active object, so when there are duplicates, the
            // first one found becomes the instance.
            _instance = FindObjectOfType(typeof(T)) as T;
            if (_instance != null)
                _cachedTransform = _instance.transform;
        }
    }
    public static void Show()
    {
        Instance.gameObject.SetActive(true);
    }
    public static void Hide()
    {
        Instance.gameObject.SetActive(false);
    }
}
