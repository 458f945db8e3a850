using UnityEngine;

/// <summary>
/// The scene's one T, found on first use. Null where the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T instance;

    public static T Instance {
        get {
            if (instance == null) { instance = (T)FindObjectOfType(typeof(T)); }
            return instance;
        }
    }
}
