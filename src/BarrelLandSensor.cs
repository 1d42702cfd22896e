/*
 * Trigger sensor that records whether a horizontal barrel is inside its volume. Enter and stay
 * callbacks set Landed and store the barrel object, and exit clears them. Landed is reset on
 * enable and on start, but barrel and barrelToken keep their values across enables. On exit,
 * barrel is cleared before RemoveConstraints runs, so that method acts on the barrel last stored
 * in barrelToken.
 */
using UnityEngine;

public class BarrelLandSensor : MonoBehaviour
{
	private bool interrupted;

	[Header("Debug Values (Do Not Modify)")]
	public GameObject barrel;

	public GameObject BarrelToken
	{
		get { return barrelToken; }
		set { barrelToken = value; }
	}

	public GameObject barrelToken;

	public GameObject Barrel
	{
		get { return barrel; }
		set { barrel = value; }
	}

	private void OnEnable()
	{
		ResetValues();
	}

	private void Start()
	{
		ResetValues();
	}

	public bool Landed { get; private set; }

	private void OnTriggerStay(Collider other)
	{
		UpdateValues(other);
	}

	private void OnTriggerEnter(Collider other)
	{
		UpdateValues(other);
	}

	private void OnTriggerExit(Collider other)
	{
		// While a barrel is held, exits from other colliders are ignored. When no barrel is held,
		// any exiting collider clears the state, including colliders that are not barrels.
		if (barrel != null && other.gameObject != barrel)
		{
			return;
		}

		Landed = false;
		barrel = null;
		RemoveConstraints();
	}

	private void ResetValues()
	{
		Landed = false;
	}

	private void UpdateValues(Collider other)
	{
		var go = other.gameObject;

		var barrelProps = go.GetComponent<BarrelProperties>();

		if (barrelProps == null)
		{
			return;
		}

		if (!barrelProps.IsHorizontal)
		{
			return;
		}

		// Only objects whose BarrelProperties report IsHorizontal count. A barrel that turns
		// upright while inside returns early here, so it keeps its last state until it exits.
		Landed = true;
		barrel = go;
		barrelToken = go; //Store entire barrel for transforming later..
	}

	private void RemoveConstraints()
	{
		//if barrel == null then it is destroyed
		if (barrel != null)
		{
			return;
		}

		// Since barrel is null by this point on every exit, this call releases all constraints on
		// the last barrel stored in barrelToken.
		Utilities.Object.SetRigidbodyConstraints(barrelToken, RigidbodyConstraints.None, false);
	}
}
