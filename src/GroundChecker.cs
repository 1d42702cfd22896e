/*
 * Tracks whether the parent player stands on ground and reports changes through the Grounded and
 * Airborne events. Every physics step a sphere overlap against the layer mask drives
 * CollidingWithGround. When useTrigger is set, it also counts Ground-tagged colliders entering and
 * leaving a trigger, and Update resolves a pending landing or a fall. Both paths end in
 * triggerLand or triggerTakeOff, which write the player's grounded flag and raise the events.
 */
using System.Collections.Generic;
using System.Linq;
using ZalveLor;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

public class GroundChecker : MonoBehaviour, ISenseDestroyable, IRefreshable {

	[Tooltip("Shows in the console the grounded and airborne events.")]
	public bool debug;

	public LayerMask mask;
	public bool useTrigger;

	[Range(0.2f, 20f)]
	public float sensorDiameter;

	const float GROUNDED_VELOCITY_THRESHOLD = -0.01f;

	/// <summary>
	/// Set on first ground contact in trigger mode; Update turns it into a landing on a later frame
	/// unless the player is rising.
	/// </summary>
	bool groundFlag;
	bool _collidingWithGround;
	private bool _enterTriggered;
	private bool _leaveTriggered;
	/// <summary>
	/// Ground colliders currently inside the trigger; Add does no duplicate check, and Remove takes
	/// out one entry.
	/// </summary>
	public List<Collider> groundColliders = new List<Collider>();

	PlayerController playerCtrl;

	public bool CollidingWithGround {
		get {
			return _collidingWithGround;
		}
		set {
			// Events fire only on a change, so many grounded physics steps in a row produce a
			// single landing.
			if (value != _collidingWithGround)
			{
				_collidingWithGround = value;
				if (_collidingWithGround) {
					if (playerCtrl != null) {
						playerCtrl.hasJustTorpedoWallSmashed = false;	
					}
					triggerLand();
				}
				else
				{
					triggerTakeOff();
				}
			}			
		}
	}

	void Start () {
		playerCtrl = GetComponentInParent<PlayerController>();
		groundColliders = new List<Collider>();
		groundFlag = false;
	}

    void UpdateSphereCollision()
	{
        // A vertical speed above 0.05, e.g. 0.1 just after a jump, counts as rising and forces the
        // result to false even with ground inside the sphere.
        var goingUp = playerCtrl.rigidbody.velocity.y > 0.05f;
	    // A zero or negative sensorDiameter falls back to 0.2, and the value is passed as the
	    // sphere radius.
	    CollidingWithGround = Physics.CheckSphere(transform.position,
	        sensorDiameter <= 0f ? 0.2f : sensorDiameter, mask)
	        && !goingUp;
    }

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(transform.position, sensorDiameter <= 0f ? 0.2f : sensorDiameter);
	}

	void FixedUpdate()
	{
        UpdateSphereCollision();
    }

	int collidersCount {
		// Null entries and inactive objects are not counted, so a platform deactivated underfoot
		// drops the count to zero while it stays in the list.
		get { return (groundColliders == null) ? 0 : groundColliders.Where(c => c != null).Count(c => c.gameObject.activeInHierarchy); }
	}

	void Update () {

        //Ground Checker Trigger Area
        if (!useTrigger) return;

	    var goingUp = playerCtrl.rigidbody.velocity.y > 0.05f;
	    if (groundFlag && !goingUp) {
	        triggerLand();
	    } else if (playerCtrl.grounded && collidersCount == 0) {
	        triggerTakeOff();
	        if (debug) Debug.Log(playerCtrl.name + " - GroundChecker - Falling off deactivated collider.");
	    }
	}

	void OnDisable() {
		if (debug) Debug.Log("GroundChecker - disabling groundchecker for: " + playerCtrl.name);
	}
	
	public delegate void GroundCheckerEvent ();
	public event GroundCheckerEvent Grounded;
	public event GroundCheckerEvent Airborne;

	void OnTriggerEnter(Collider other) {
		if (!useTrigger) return;
		if (isGround(other.gameObject)) {
			// Only the first contact arms the landing; extra colliders just join the list.
			if (collidersCount == 0) {
				groundFlag = true;
			}
			groundColliders.Add(other);
			if (debug) Debug.Log(name+ " landed on "+other.name);
		}
	}

	void OnTriggerExit(Collider other) {
		CheckExit(other);
	}

	public void OnCollisionAborted(Collider other)
	{
        if (debug) Debug.LogFormat("{0} - OnTriggerAborted", GetType().Name);
        CheckExit(other);
	}

	public void OnTriggerAborted(Collider other)
	{
	    if (debug) Debug.LogFormat("{0} - OnTriggerAborted", GetType().Name);
	    CheckExit(other);
	}

	void CheckExit(Collider other)
	{
        if (!useTrigger) return;
        if (isGround(other.gameObject))
		{
			groundColliders.Remove(other);
			// Takeoff happens only when the last counted ground collider has left.
			if (collidersCount == 0) {
				triggerTakeOff();
				if (debug) Debug.Log(name + "jumped off " + other.name);
			}
		}
	}

	public void Refresh()
	{
		// Forgets all contacts without changing the grounded state or raising an event.
		groundColliders = new List<Collider>();
	}
	
	void triggerTakeOff() {
		if (playerCtrl != null) {
			playerCtrl.grounded = false;
		}
		groundFlag = false;
		// Raised on every call, even when the player was already airborne.
		if (Airborne != null) Airborne();
	}

	void triggerLand() {
		if (playerCtrl != null) {
			playerCtrl.grounded = true;
			playerCtrl.didJump = false;
		}
		groundFlag = false;
		if (Grounded != null) Grounded();
	}

	bool isGround(GameObject go) {
		// Ground is decided by tag alone; the layer mask applies only to the sphere check.
		return go.CompareTag(Tags.Ground);
	}
}
