/*
 * Stand-in for PoolManager (PathologicalGames' object pooling): PoolManager.Pools[name] spawns
 * copies of the prefabs registered in that pool, reusing despawned ones (reactivated), and
 * despawns by deactivating and moving the copy back under the pool's object. Host side: the
 * start makes a pool with PoolManager.Pools.Create(name) and registers each prefab (an
 * EngineHost.Prefab) with CreatePrefabPool(new PrefabPool(prefab)), under prefab.name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName] => pools[poolName];

        // A new pool object in the scene, registered under poolName.
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        public bool Remove(string poolName) => pools.Remove(poolName);

        internal void Remove(SpawnPool pool) { if (pools.TryGetValue(pool.poolName, out SpawnPool p) && p == pool) pools.Remove(pool.poolName); }
    }

    public class PrefabPool
    {
        public Transform prefab;
        internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();
        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        public void CreatePrefabPool(PrefabPool prefabPool) => prefabPools[prefabPool.prefab.name] = prefabPool;

        public Transform Spawn(string prefabName) => Spawn(prefabName, Vector3.zero, Quaternion.identity, null);
        public Transform Spawn(string prefabName, Transform parent) => Spawn(prefabName, Vector3.zero, Quaternion.identity, parent);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, pos, rot, null);

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool pp = prefabPools[prefabName];
            pp.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
            }
            else
                inst = Instantiate(pp.prefab.gameObject).transform;
            pp.spawned.Add(inst);
            inst.SetParent(parent != null ? parent : transform, false);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools.Values)
                if (pp.spawned.Contains(instance)) return true;
            return false;
        }

        // Deactivates the instance, moves it under the pool's object and keeps it for the next Spawn.
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools.Values)
            {
                if (!pp.spawned.Remove(instance)) continue;
                instance.gameObject.SetActive(false);
                instance.SetParent(transform, false);
                pp.despawned.Add(instance);
                return;
            }
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);
    }
}
