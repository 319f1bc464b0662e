// Stand-in for Lean Pool (Carlos Wilkes, namespace Lean.Pool): per-prefab reuse of despawned clones.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

        // Reactivates a despawned clone of prefab (parent null, the prefab's local position and angles) or instantiates one.
        public static GameObject Spawn(GameObject prefab)
        {
            if (prefab == null) { Debug.LogError("LeanPool: attempting to spawn a null prefab."); return null; }
            if (free.TryGetValue(prefab, out var list))
                while (list.Count > 0)
                {
                    var c = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    if (c == null) { prefabOf.Remove(c); continue; }
                    var t = c.transform;
                    t.SetParent(null, false);
                    t.localPosition = prefab.transform.localPosition; t.localEulerAngles = prefab.transform.localEulerAngles;
                    c.SetActive(true);
                    return c;
                }
            var o = Object.Instantiate(prefab);
            prefabOf[o] = prefab;
            return o;
        }

        // Deactivates a spawned clone and marks it free; an object not spawned by the pool is destroyed.
        public static void Despawn(GameObject clone)
        {
            if (clone == null) { Debug.LogWarning("LeanPool: attempting to despawn a null object."); return; }
            if (!prefabOf.TryGetValue(clone, out var prefab)) { Debug.LogWarning("LeanPool: " + clone.name + " was not spawned from a pool; destroying it."); Object.Destroy(clone); return; }
            if (!free.TryGetValue(prefab, out var list)) free[prefab] = list = new List<GameObject>();
            if (list.Contains(clone)) { Debug.LogWarning("LeanPool: " + clone.name + " is already despawned."); return; }
            clone.SetActive(false);
            list.Add(clone);
        }

        internal static void Reset() { prefabOf.Clear(); free.Clear(); } // Engine.Reset
    }
}
