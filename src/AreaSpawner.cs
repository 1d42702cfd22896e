/*
 * Spawns random enemies picked from the GeneralTrigger on this object or a parent. Each enemy
 * lands at a random point inside a box the size of this object's BoxCollider, centred on its
 * position. GeneralTrigger calls InstantiateEnemys on every object tagged AreaSpawner when an
 * arena is entered.
 */
using UnityEngine;

public class AreaSpawner : MonoBehaviour
{
	[HideInInspector]
	public GeneralTrigger general;

    // Start is called before the first frame update
    public void Start()
    {
		general = gameObject.GetComponentInParent<GeneralTrigger>();
    }

    public void InstantiateEnemys()
    {
		Debug.Log("YAEH");
		// The loop runs numberOfEnemys times, rounded up for fractions: 3 gives i = 1, 2, 3, and
		// 2.5 also gives three spawns.
		for (int i = 1; i < general.numberOfEnemys+1; i++)
		{
			int RandomEnemy = Random.Range(0, general.enemys.Length);
			
			Instantiate(general.enemys[RandomEnemy],new Vector3(Random.Range(gameObject.transform.position.x + gameObject.GetComponent<BoxCollider>().size.x / 2, (gameObject.transform.position.x) - (gameObject.GetComponent<BoxCollider>().size.x / 2)), Random.Range(gameObject.transform.position.y + (gameObject.GetComponent<BoxCollider>().size.y / 2), (gameObject.transform.position.y) - (gameObject.GetComponent<BoxCollider>().size.y / 2)), Random.Range(gameObject.transform.position.z + (gameObject.GetComponent<BoxCollider>().size.z / 2), (gameObject.transform.position.z) - (gameObject.GetComponent<BoxCollider>().size.z / 2))),Quaternion.identity);
		 
		}
    }

}
