// Working replacement for Cartoon FX's CFX_SpawnSystem (outside code, written from its callers):
// hands back pooled copies of effect prefabs.
using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem
{
    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    /// <summary>An inactive pooled copy of the prefab, or a new one, activated when asked.</summary>
    public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
    {
        if (!pools.TryGetValue(sourceObj, out List<GameObject> pool))
        {
            pool = new List<GameObject>();
            pools[sourceObj] = pool;
        }
        pool.RemoveAll(o => o == null);
        GameObject next = pool.Find(o => !o.activeSelf);
        if (next == null)
        {
            next = Object.Instantiate(sourceObj);
            pool.Add(next);
        }
        if (activateObject)
        {
            next.SetActive(true);
        }
        return next;
    }
}
