/*
 * Destroys its own GameObject time seconds after Start runs.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    public float time;

	public void Start()
	{
		Destroy(gameObject, time);
	}
}
