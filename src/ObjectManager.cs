/*
 * Call first reuses a child of parent that ObjectPooling marks as free for the same resource path.
 * When none is free, it loads the prefab from Resources, instantiates it under parent and tags the
 * copy so later calls can reuse it. A missing prefab returns null. In both cases the object is
 * moved to position and given the requested active state. Since the GameObject itself is cast, T
 * must be GameObject or Object.
 */
using UnityEngine;

/// <summary>
/// Hands out instances of prefabs, reusing those returned to the pool under the given parent.
/// </summary>
public static class ObjectManager
{
    public static T Call<T>(Transform parent, Vector3 position, string path, bool active) where T : Object
    {
        GameObject result = null;
        for (int i = 0; i < parent.childCount; i++)
        {
            ObjectPooling pooling = parent.GetChild(i).GetComponent<ObjectPooling>();
            if (!pooling.IsNull() && pooling.IsFree(path))
            {
                result = pooling.gameObject;
                break;
            }
        }

        if (result == null)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                return null;
            }
            result = Object.Instantiate(prefab, position, Quaternion.identity, parent);
            result.AddComponent<ObjectPooling>().Init(parent, path);
        }

        result.transform.position = position;
        result.SetActive(active);
        return result as T;
    }
}
