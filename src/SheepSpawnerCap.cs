/*
 * Keeps a group topped up with spawned FSM-driven objects. After an initial delay in scaled time,
 * each frame in which the spawner has fewer children than sheepCap it spawns one prefab as a
 * child. It then points the prefab's AIDecisionTree FSM at the spawn target and has any EnemyGroup
 * on the same object refresh, so at most one object is added per frame.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class SheepSpawnerCap : MonoBehaviour
{
    public Vector3 spawnOffset = Vector3.zero;
    public int sheepCap = 5;
    public float spawnRadius;
    public GameObject sheepPrefab;
    public float initialDelay;
    bool active = false;

    public GameObject spawn(GameObject prefab, bool isAcid = false)
    {
        var sheep = GameObject.Instantiate(prefab, transform.position, Quaternion.identity);
        // The offset is random in [0, spawnRadius] along +x and +z only, so spawns land in one
        // square quadrant beside the spawner.
        sheep.transform.position +=
            new Vector3(Random.value * spawnRadius, 0f, Random.value * spawnRadius);
        // Parenting after placement keeps the world position. Update compares the child count
        // against sheepCap, so every child counts toward the cap, whether it is a sheep or not.
        sheep.transform.parent = transform;

        var player = sheep.GetComponent<PlayerController>();

        var AIDecisionTree = player
            .GetComponentsInChildren<PlayMakerFSM>()
            .FirstOrDefault(fsm => fsm.FsmName == "AIDecisionTree");

        if (AIDecisionTree != null)
        {
            AIDecisionTree.FsmVariables.GetFsmVector3("SpawnTarget").Value =
                transform.position + spawnOffset;
            AIDecisionTree.FsmVariables.GetFsmBool("Spawn").Value = true;
        }

        else
        {
            Debug.Log("hey, something's not right");
        }

        return sheep;
    }

    void Start()
    {
        StartCoroutine(waitInitialDelay());
    }

    public IEnumerator waitInitialDelay()
    {
        active = false;
        yield return new WaitForSeconds(initialDelay);
        active = true;
    }

    void Update()
    {
        if (active)
        {
            int numberSheep = gameObject.transform.childCount;

            if (numberSheep < sheepCap)
            {
                spawn(sheepPrefab);
                var enemyGroup = GetComponent<EnemyGroup>();
                if (enemyGroup != null)
                {
                    enemyGroup.RefreshEnemies();
                }
            }
        }
    }
}
