/*
 * Spawns a prefab near this object as its child and hands the prefab's AIDecisionTree FSM a target
 * point. allEnemiesDead reports when no child PlayerController has life left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public float spawnRadius = 2.0f;
    public Vector3 spawnOffset = Vector3.zero;



    public GameObject spawn(GameObject prefab, bool isAcid = false)
    {
        GameObject obj = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
        // Random.value lies in 0..1, so the offset covers only positive x and z; radius 2 gives
        // 0..2 on each axis.
        obj.transform.position += new Vector3(UnityEngine.Random.value * spawnRadius, 0, UnityEngine.Random.value * spawnRadius);
        obj.transform.parent = transform;

        PlayerController player = obj.GetComponent<PlayerController>();
        PlayMakerFSM fsm = player.GetComponents<PlayMakerFSM>().
            Where(candidate => candidate.FsmName == "AIDecisionTree").FirstOrDefault();

        if (fsm != null)
        {
            // The prefab must carry a PlayerController for the lookup above; the FSM's SpawnTarget
            // becomes this spawner's position plus spawnOffset.
            fsm.FsmVariables.GetFsmVector3("SpawnTarget").Value = transform.position + spawnOffset;
            fsm.FsmVariables.GetFsmBool("Spawn").Value = true;
        }
        else
        {
            Debug.Log("hey, something's not right");
        }
        return obj;
    }

    public bool allEnemiesDead()
    {
        PlayerController[] enemies = GetComponentsInChildren<PlayerController>();
        // Also true when there are no children at all.
        return enemies.Count(player => player.life > 0) == 0;
    }
	public IEnumerator enemyEnabler(GameObject instance)
	{
		// Runs under StartCoroutine: after 5 s the instance joins the Player layer and falls under
		// gravity.
		yield return new WaitForSeconds(5.0f);
		instance.layer = ZalveLor.Layers.Player;
        instance.GetComponent<Rigidbody>().useGravity = true;
	}
}
