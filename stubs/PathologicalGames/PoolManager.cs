// Stand-in for PathologicalGames PoolManager (PoolManager plug-in: PoolManager, SpawnPoolsDict, SpawnPool, PrefabPool): pools reuse despawned instances; preloading happens at once and the cull settings are kept but not applied.
using System;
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
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>Throws KeyNotFoundException for a pool that does not exist.</summary>
        public SpawnPool this[string key]
        {
            get { return pools[key]; }
        }

        public bool ContainsKey(string poolName)
        {
            return pools.ContainsKey(poolName);
        }

        /// <summary>Makes a GameObject named poolName holding a SpawnPool (an existing pool of that name is returned instead).</summary>
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool;
            if (pools.TryGetValue(poolName, out pool))
            {
                return pool;
            }
            pool = new GameObject(poolName).AddComponent<SpawnPool>();
            pool.poolName = poolName;
            Add(pool);
            return pool;
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (pools.TryGetValue(pool.poolName, out registered) && registered == pool)
            {
                pools.Remove(pool.poolName);
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        /// <summary>Defaults to the GameObject's name; the pool registers in PoolManager.Pools on Awake.</summary>
        public string poolName = "";

        [NonSerialized]
        private List<PrefabPool> prefabPools = new List<PrefabPool>();

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name;
            }
            PoolManager.Pools.Add(this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        /// <summary>
        /// Reuses a despawned instance of the prefab or instantiates one, activates it at the given
        /// place under the pool's transform and broadcasts OnSpawned(SpawnPool) to it. Returns null
        /// when the prefab pool's instance limit is reached (unless limitFIFO recycles the oldest).
        /// </summary>
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            PrefabPool prefabPool = GetPrefabPool(prefab.transform);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab.transform);
                CreatePrefabPool(prefabPool);
            }
            if (prefabPool.despawned.Count == 0 && prefabPool.limitInstances && prefabPool.totalCount >= prefabPool.limitAmount)
            {
                if (!prefabPool.limitFIFO || prefabPool.spawned.Count == 0)
                {
                    return null;
                }
                Despawn(prefabPool.spawned[0]);
            }
            Transform instance;
            if (prefabPool.despawned.Count > 0)
            {
                instance = prefabPool.despawned[0];
                prefabPool.despawned.RemoveAt(0);
                instance.SetPositionAndRotation(pos, rot);
            }
            else
            {
                instance = ((GameObject)Instantiate(prefab, pos, rot)).transform;
            }
            instance.SetParent(transform, true);
            prefabPool.spawned.Add(instance);
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        /// <summary>Broadcasts OnDespawned(SpawnPool), then deactivates the instance under the pool's transform.</summary>
        public void Despawn(Transform instance)
        {
            PrefabPool prefabPool = prefabPools.Find(p => p.spawned.Contains(instance));
            if (prefabPool == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool.");
                return;
            }
            prefabPool.spawned.Remove(instance);
            prefabPool.despawned.Add(instance);
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }

        public bool IsSpawned(Transform instance)
        {
            return prefabPools.Exists(p => p.spawned.Contains(instance));
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            return prefabPools.Find(p => p.prefab == prefab);
        }

        /// <summary>Adds the prefab pool and makes its preloadAmount inactive instances at once.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools.Add(prefabPool);
            while (prefabPool.totalCount < prefabPool.preloadAmount)
            {
                GameObject instance = (GameObject)Instantiate(prefabPool.prefab.gameObject, transform);
                instance.SetActive(false);
                prefabPool.despawned.Add(instance.transform);
            }
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;
        public bool preloadTime;
        public int preloadFrames;
        public float preloadDelay;
        public bool cullDespawned;
        public int cullAbove;
        public int cullDelay;
        public int cullMaxPerPass;
        public bool limitInstances;
        public int limitAmount;
        public bool limitFIFO;

        public readonly List<Transform> spawned = new List<Transform>();
        public readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        public int totalCount
        {
            get { return spawned.Count + despawned.Count; }
        }
    }
}
