/*
 * Keeps a list of copies for each prefab reference, keyed by the prefab object itself.
 * GetGameObject places a copy before activating it. PoolCheck frees only the copies that are
 * inactive at the moment it runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses an inactive copy of each prefab, else instantiates one. Objects go back by being set inactive.
/// </summary>
public static class ObjectPool {

    private static Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject GetGameObject(GameObject prefab) {
        // Without a position and rotation, the copy takes the prefab's own.
        return GetGameObject(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject GetGameObject(GameObject prefab, Vector3 position, Quaternion rotation) {
        List<GameObject> list;
        if (!pool.TryGetValue(prefab, out list)) {
            list = new List<GameObject>();
            pool.Add(prefab, list);
        }
        // Uses activeSelf, so a copy that is itself active counts as in use even when its parent
        // is inactive.
        GameObject obj = list.Find(o => !o.activeSelf);
        if (obj == null) {
            obj = (GameObject)Object.Instantiate(prefab);
            list.Add(obj);
        }
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        // Activation comes last, so anything that runs on activation already sees the new position
        // and rotation.
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Destroys the inactive copies.
    /// </summary>
    public static void PoolCheck() {
        foreach (List<GameObject> list in pool.Values) {
            // Unity's Destroy takes effect at the end of the frame, so these copies are still
            // inactive when RemoveAll runs with the same test and drops their references.
            list.FindAll(o => !o.activeSelf).ForEach(o => Object.Destroy(o));
            list.RemoveAll(o => !o.activeSelf);
        }
    }
}
