using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool a prefab, of inactive copies: Spawn reuses one or makes a new one, Recycle puts it back.
/// </summary>
public static class ObjectPoolExtensions
{
    /// <summary>
    /// One list of inactive copies per prefab, keyed by the prefab object.
    /// </summary>
    private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Maps each live copy to its prefab; only copies listed here go back to a pool.
    /// </summary>
    private static Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

    public static void CreatePool(this GameObject prefab)
    {
        if (!pools.ContainsKey(prefab))
        {
            pools[prefab] = new List<GameObject>();
        }
    }

    public static GameObject Spawn(this GameObject prefab)
    {
        return prefab.Spawn(Vector3.zero);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        prefab.CreatePool();
        var pool = pools[prefab];
        GameObject obj = null;
        // Copies that a scene load destroyed are dropped.
        while (obj == null && pool.Count > 0)
        {
            // Takes from the end, so the copy recycled last is reused first.
            obj = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        if (obj == null)
        {
            obj = Object.Instantiate(prefab);
        }
        obj.transform.position = position;
        spawned[obj] = prefab;
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle(this GameObject obj)
    {
        GameObject prefab;
        if (!spawned.TryGetValue(obj, out prefab))
        {
            // A copy not made by Spawn, or recycled a second time, is destroyed instead of pooled.
            Object.Destroy(obj);
            return;
        }
        spawned.Remove(obj);
        obj.SetActive(false);
        // Detached so it does not go with its former parent when that parent is recycled or
        // destroyed.
        obj.transform.parent = null;
        pools[prefab].Add(obj);
    }
}
