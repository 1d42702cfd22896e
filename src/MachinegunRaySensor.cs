/*
 * Each physics step casts a ray of rayLength along the facing direction from the PlayerController.
 * It sets wallHit when any hit collider's tag equals wallTag exactly. The Update debug ray has
 * unit length.
 */
using UnityEngine;

public class MachinegunRaySensor : MonoBehaviour {

	PlayerController m_Pc;

	public float rayLength = 10f;

	public string wallTag = "Wall";

	public bool debug = true;

	public bool wallHit;

	// Use this for initialization
	void Start () {
                m_Pc = GetComponent<PlayerController>();
                if (m_Pc == null)
                {
                    Debug.LogWarning("No PlayerController for Raycast");
                    return;
                }
	}
	
	void FixedUpdate () {
		RaycastWalls();
	}

	/// <summary>
	/// Relies on the PlayerController found in Start; facingRight picks the object's right or left
	/// axis.
	/// </summary>
	Vector3 GetForwardVector()
	{
		return m_Pc.facingRight ? transform.right : -transform.right;

	}

	void RaycastWalls()
	{
		// Every hit is checked, so a wall behind other colliders still sets wallHit.
		RaycastHit[] hits = Physics.RaycastAll (transform.position, GetForwardVector(), rayLength);

		int collisionCount = 0;
		foreach (RaycastHit hit in hits)
		{
			if (hit.collider.tag == wallTag)
			{
				collisionCount++;
			}
		}

		if (collisionCount > 0) {
			wallHit = true;
		} else {
			wallHit = false;
		}
	}

	void Update ()
	{
		if (debug) {
			Debug.DrawRay (transform.position, GetForwardVector(), Color.cyan);
		}
	}
		
}
