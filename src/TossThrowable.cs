/*
 * Spawns a pooled throwable in the player's hand and later releases it as a physics object thrown
 * toward the player's facing. OnEnter either spawns now or waits spawnDelay, and tossDelay later
 * Toss runs. Toss unparents the object and configures its ThrowableController. EnableRigidbody
 * then adds a Rigidbody and applies force and torque. Without gravity the throw is horizontal and
 * Y position is frozen; with gravity the force has an upward part scaled by tossYForce.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

[ActionCategory("ZalveLor/Throwables")]
public class TossThrowable : PlayerStateAction
{
    private const string RIGHT_HAND = "RightHand";
    private const string LEFT_HAND = "LeftHand";
    private const string LOG = "TossThrowable - ";

    public enum Hand
    {
        Right,
        Left,
        Both
    }

	public Hand hand;
    public FsmGameObject prefab;
    public FsmFloat tossForce;
    public FsmFloat tossYForce;
    public ForceMode forceMode;
    public FsmFloat torqueForce = 10;
	public FsmBool useGravity = true;
	public FsmFloat spawnDelay;
	public FsmFloat tossDelay;
	public FsmVector3 spawnRotation;
	public FsmVector3 spawnPosition;

    private Rigidbody _rb;
    private GameObject _throwable;

    public override void OnEnter()
    {
		// Only an exact zero takes the immediate path; any other value, negative included, goes
		// through the coroutine wait.
		if (spawnDelay.Value == 0) {
			GetThrowable();
			StartCoroutine(Toss(tossDelay.Value));
		} else {
			StartCoroutine(DoEverything());
		}
    }

	IEnumerator Toss(float delay)
    {
        yield return new WaitForSeconds(delay);
        ThrowableController tc = _throwable.GetComponent<ThrowableController>();
        tc.spin = true;
        tc.torqueVector = playerCtrl.facingRight ? Vector3.right : Vector3.left;
        tc.pieceVelocity = playerCtrl.facingRight ? Vector3.right : Vector3.left;
        // Leaving the hand puts the throwable in world space before the rigidbody takes over its
        // motion.
        _throwable.transform.SetParent(null);
        EnableRigidbody();
    }

    void EnableRigidbody()
    {
        _rb = _throwable.AddComponent<Rigidbody>();
		if (!useGravity.Value) {
			// Without gravity the force is the facing unit vector times tossForce, e.g. tossForce
			// 8 facing left gives (-8,0,0).
			_rb.AddForce(ChooseForceVector() * tossForce.Value, forceMode);
		} else
		{
			_rb.AddForce(ChooseForceVector().Mul(new Vector3(tossForce.Value, tossYForce.Value, 0)), forceMode);
		}
        // ChooseTorqueSign gives -1 facing right and 1 facing left, so torqueForce 10 facing right
        // adds -10 around the z axis.
        _rb.AddTorque(torqueForce.Value * ChooseTorqueSign() * Vector3.forward, forceMode);
        _rb.isKinematic = false;
		_rb.useGravity = useGravity.Value;
        _rb.constraints = RigidbodyConstraints.FreezeRotation;

		// Freezing Y keeps a gravity-free throw at its release height.
		if (!useGravity.Value) {
			_rb.constraints |= RigidbodyConstraints.FreezePositionY;
		}
    }

    /// <summary>
    /// Turns on every collider under the throwable and moves the object to the Projectile layer.
    /// </summary>
    void EnableColliders()
    {
        var colliders = _throwable.GetComponentsInChildren<Collider>();

        foreach (var col in colliders)
        {
            col.enabled = true;
        }

        _throwable.layer = ZalveLor.Layers.Projectile;
    }

    void GetThrowable()
    {
		// Only Hand.Right selects the right hand; Left and Both both attach to the child named by
		// LEFT_HAND.
		var handString = hand == Hand.Right ? RIGHT_HAND : LEFT_HAND;
		Transform _hand = playerCtrl.transform.Find(handString);

        _throwable = PoolManager.instantiate(prefab.Value, false, "Everything");

        ThrowableController tc = _throwable.GetComponent<ThrowableController>();
        tc.Spawn(playerCtrl);

        // The object is detached from any previous parent first, so it ends up under the hand
        // before the local offset and rotation are applied.
        _throwable.transform.SetParent(null);
		_throwable.transform.SetParent(_hand.transform);
        _throwable.SetActive(true);
		_throwable.transform.localPosition = Vector3.zero + spawnPosition.Value;
		_throwable.transform.localRotation = Quaternion.Euler(spawnRotation.Value);
	}

	Vector3 ChooseForceVector()
    {
		if (useGravity.Value) {
			return playerCtrl.facingRight ? new Vector3(1, 1, 0) : new Vector3(-1, 1, 0);
		}

		return playerCtrl.facingRight ? Vector3.right : Vector3.left;
    }

    float ChooseTorqueSign()
    {
        return playerCtrl.facingRight ? -1 : 1;
    }

    IEnumerator DoEverything()
    {
		yield return new WaitForSeconds(spawnDelay.Value);
		GetThrowable();
		StartCoroutine(Toss(tossDelay.Value));
	}
}
