// Plain stand-in for the object pool plugin, written for this project: Spawn()/Recycle() reuse copies of prefabs.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    // Spawned copy -> the prefab it came from.
    private static readonly Dictionary<GameObject, GameObject> SpawnedFrom =
        new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

    // Prefab -> its recycled (inactive) copies.
    private static readonly Dictionary<GameObject, List<GameObject>> Recycled =
        new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

    private static readonly HashSet<GameObject> InPool = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

    static ObjectPool()
    {
        Engine.Resetting += Clear;
    }

    public static GameObject Spawn(this GameObject prefab)
    {
        return Spawn(prefab, null, null);
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent)
    {
        return Spawn(prefab, parent, null);
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position)
    {
        return Spawn(prefab, parent, (Vector3?)position);
    }

    private static GameObject Spawn(GameObject prefab, Transform parent, Vector3? position)
    {
        GameObject obj = null;
        List<GameObject> list;
        if (Recycled.TryGetValue(prefab, out list))
        {
            while (obj == null && list.Count > 0)
            {
                GameObject candidate = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                InPool.Remove(candidate);
                if (candidate == null)
                {
                    SpawnedFrom.Remove(candidate);
                }
                else
                {
                    obj = candidate;
                }
            }
        }
        if (obj == null)
        {
            obj = Object.Instantiate(prefab);
            SpawnedFrom[obj] = prefab;
        }
        obj.transform.SetParent(parent);
        if (position.HasValue)
        {
            obj.transform.position = position.Value;
        }
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle(this GameObject obj)
    {
        GameObject prefab;
        if (!SpawnedFrom.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj);
            return;
        }
        if (InPool.Contains(obj))
        {
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(null);
        List<GameObject> list;
        if (!Recycled.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            Recycled[prefab] = list;
        }
        list.Add(obj);
        InPool.Add(obj);
    }

    public static void Recycle(this Transform t)
    {
        t.gameObject.Recycle();
    }

    private static void Clear()
    {
        SpawnedFrom.Clear();
        Recycled.Clear();
        InPool.Clear();
    }
}
