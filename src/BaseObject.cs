using UnityEngine;

/// <summary>
/// Caches its transform in Awake.
/// </summary>
public class BaseObject : MonoBehaviour {

    public Transform CacheTransform { get; private set; }
    public Vector3 Position { get { return CacheTransform.position; } }

    protected virtual void Awake() {
        CacheTransform = transform;
    }
}
