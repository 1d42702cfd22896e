/*
 * After destroyTime seconds this component, not its GameObject, is removed, and its removal spawns
 * the smoke prefab as a child of this transform.
 */
using UnityEngine;

public class BarrelShatterController : MonoBehaviour
{
    public GameObject smokeEffectPrefab;

    [Range(1, 10)]
    public int destroyTime = 1;

	// Use this for initialization
	void Start ()
	{
	    Destroy(this, destroyTime);
	}

    private void OnDestroy()
    {
        Instantiate(smokeEffectPrefab, transform);
    }
}
