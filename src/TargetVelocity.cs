/*
 * Sets the owner's rigidbody velocity to targetVelocity scaled by multiplier on every fixed step,
 * with optional vertical passthrough and facing-based mirroring of x. Awake switches the FSM to
 * fixed-update handling so OnFixedUpdate runs. OnEnter resolves the PlayerController on the owner
 * GameObject. The velocity actually written is copied to storeLastVelocity.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class TargetVelocity : PlayerStateAction
{
	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault owner;

	[UIHint(UIHint.Variable)]
	public FsmVector3 targetVelocity;
	public FsmVector3 multiplier;
	public FsmBool ignoreY;
	public FsmBool followFacing;
	public FsmVector3 storeLastVelocity;

	private PlayerController _target;

	public override void Reset()
	{
		targetVelocity = Vector3.zero;
		multiplier = Vector3.one;
		ignoreY = false;
		followFacing = false;
	}

	public override void Awake()
	{
		Fsm.HandleFixedUpdate = true;
	}

	public override void OnEnter()
	{
		var go = Fsm.GetOwnerDefaultTarget(owner);
		_target = go.GetComponent<PlayerController>();
	}

	public override void OnFixedUpdate()
	{
		if(playerCtrl != null)
		{
			var vel = targetVelocity.Value.Mul(multiplier.Value);

			if (ignoreY.Value) {
				// Keeps the rigidbody's current vertical speed, so gravity and jumps still act.
				vel.y = _target.rigidbody.velocity.y;
			}

			if (followFacing.Value) {
				// Example: x = 4 becomes -4 when the player faces left.
				vel.x *= _target.facingRight ? 1 : -1;
			}

			_target.rigidbody.velocity = vel;
			storeLastVelocity.Value = _target.rigidbody.velocity;
		}
	}
}
