/*
 * Each physics step casts a ray from the object's position along the facing direction read from
 * its PlayerController. It sets colliding when any hit collider's tag appears in objectTags.
 * GetForwardVector reads m_Pc.facingRight, so it depends on Start having found a PlayerController
 * on the same object. The debug ray drawn in Update has unit length, not rayLength.
 */
using UnityEngine;

/**
 *  Returns colliding on forward raycast
 **/
public class BarrelRunRaySensor : MonoBehaviour {

	PlayerController m_Pc;

	public float rayLength = 3f;

	public bool debug = true;

	public string[] objectTags;

	public bool colliding;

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

	Vector3 GetForwardVector()
	{
		return m_Pc.facingRight ? transform.right : -transform.right;

	}

	void RaycastWalls()
	{
		// RaycastAll returns every hit along the ray, not just the nearest, so a tagged collider
		// behind an untagged one still counts.
		RaycastHit[] hits = Physics.RaycastAll (transform.position, GetForwardVector(), rayLength);

		int collisionCount = 0;
		foreach (RaycastHit hit in hits)
		{
			if (TagInTags (hit.collider.tag))
			{
				collisionCount++;
			}
		}

		if (collisionCount > 0) {
			colliding = true;
		} else {
			colliding = false;
		}
	}

	/// <summary>
	/// The comparison is exact and case-sensitive, and an empty objectTags array never matches.
	/// </summary>
	bool TagInTags( string tag )
	{
		foreach( string t in objectTags )
		{
			if( tag == t )
			{
				return true;
			}
		}

		return false;
	}

	void Update ()
	{
		if (debug) {
			Debug.DrawRay (transform.position, GetForwardVector(), Color.cyan);
		}
	}

}
