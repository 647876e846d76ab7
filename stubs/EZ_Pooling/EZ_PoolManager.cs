// Stand-in for EZ Pooling (EZ_PoolManager): spawns reuse the inactive clones of a prefab before making new ones.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static readonly Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();

        static void ResetState() => pools.Clear();

        public static Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            if (!pools.TryGetValue(prefab, out List<Transform> pool)) pools[prefab] = pool = new List<Transform>();
            pool.RemoveAll(c => c.gameObject.destroyed);
            Transform t = pool.Find(c => !c.gameObject.activeSelf);
            if (t == null) pool.Add(t = Object.Instantiate(prefab));
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            t.gameObject.SendMessage("OnSpawned");
            return t;
        }

        public static void Despawn(Transform t)
        {
            t.gameObject.SendMessage("OnDespawned");
            t.gameObject.SetActive(false);
        }
    }
}
