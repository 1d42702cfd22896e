/*
 * Static helpers over PathologicalGames spawn pools: instantiate spawns a prefab from a named
 * pool, "Everything" by default, and returns its GameObject, while release despawns an object back
 * to that pool or destroys it if that pool did not spawn it. Awake and OnDestroy keep the static
 * instance pointing at the live component.
 */
using System.Collections.Generic;
using ZalveLor;
using UnityEngine;

[System.Serializable]
public class SpawnData
{
    public GameObject prefab;
    public GameObject spawnTarget;
    public bool parent;
    public bool keepFacing;
    public bool flipRotation;
    public Vector3 position;
    public Vector3 scale;
    public float delay;
    public bool destroyOnExit;
}

public class PoolManager : BaseBehaviour
{
    public static PoolManager instance { get; private set; }
    
    private Dictionary<GameObject, Stack<GameObject>> freeInstances;

    private Dictionary<GameObject, GameObject> prefabRefs;

    private const string MainPoolName = "Everything";
    private const string AudioPoolName = "Audio";

    private void Awake()
    {
        // Only the first PoolManager to wake becomes instance; a later one returns early, logging
        // when debug is on.
        if (instance != null)
        {
            if (debug)
                Debug.LogError("Trying to instantiate a second PoolManager.");

            return;
        }

        instance = this;

        freeInstances = new Dictionary<GameObject, Stack<GameObject>>();

        prefabRefs = new Dictionary<GameObject, GameObject>();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static GameObject instantiate(GameObject prefab, Vector3 position, Vector3 rotationAxis)
    {
        // rotationAxis holds Euler angles in degrees, so (0, 90, 0) spawns the object turned 90
        // degrees about Y.
        var p =
            PathologicalGames.PoolManager.Pools[MainPoolName].Spawn(prefab, position, Quaternion.Euler(rotationAxis));
        var resultObject = p.gameObject;
        return resultObject;
    }

    public static GameObject instantiate(GameObject prefab, bool selfParent = true, string poolName = MainPoolName)
    {
        return PathologicalGames.PoolManager.Pools[poolName]
            .Spawn(prefab, Vector3.zero, prefab.transform.rotation).gameObject;
    }

    public static void release(GameObject prefabInstance, string poolName = MainPoolName)
    {
        // Release with the same pool name that was used to spawn; otherwise IsSpawned is false and
        // the object is destroyed instead of despawned.
        if (!PathologicalGames.PoolManager.Pools[poolName].IsSpawned(prefabInstance.transform))
        {
            Destroy(prefabInstance);
        }
        else
        {
            PathologicalGames.PoolManager.Pools[poolName].Despawn(prefabInstance.transform);
        }
    }
}
