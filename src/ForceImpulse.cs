/// <summary>
/// Applies a one-off velocity change to a player's rigidbody. It fires on entry when delay is 0;
/// otherwise OnUpdate fires it once the player's animation time reaches delay. applyImpulse builds
/// the vector from force, optionally replaces y, optionally caps it against the current velocity,
/// and mirrors x for a left-facing player when followFacing is set. It then optionally resets the
/// velocity to setValue, adds the vector and finishes.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class ForceImpulse : PlayerStateAction
{
	[HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
	public HutongGames.PlayMaker.FsmOwnerDefault player;

	public HutongGames.PlayMaker.FsmFloat delay;

	public HutongGames.PlayMaker.FsmVector3 force;

	public HutongGames.PlayMaker.FsmBool setVelocityBefore;

	public HutongGames.PlayMaker.FsmVector3 setValue;

	public HutongGames.PlayMaker.FsmBool followFacing;

	public HutongGames.PlayMaker.FsmBool smartCap;

	public HutongGames.PlayMaker.FsmBool overrideY;

	public HutongGames.PlayMaker.FsmFloat yValue;

	private PlayerController playerCtrl;

	private AnimationController animationCtrl;

	public override void Reset()
	{
		delay = 0f;
		force = UnityEngine.Vector3.zero;
		smartCap = true;
		followFacing = false;
	}

	public override void OnEnter()
	{
		UnityEngine.GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(player);
		playerCtrl = ownerDefaultTarget.GetComponent<PlayerController>();
		animationCtrl = ownerDefaultTarget.GetComponentInChildren<AnimationController>();
		if (playerCtrl == null)
		{
			UnityEngine.Debug.Log(LogTag + "PlayerCtrl not found.");
			Finish();
		}
		else
		{
			if (delay.Value == 0f)
			{
				applyImpulse();
			}
			// Without an AnimationController the delay can't be timed, so the action ends here,
			// and a nonzero delay then applies no impulse.
			if (animationCtrl == null)
			{
				Finish();
			}
		}
	}

	public override void OnUpdate()
	{
		// An infinite animation time is read as 0, so any positive delay keeps waiting.
		float animationTime = ((animationCtrl.time == float.PositiveInfinity) ? 0f : animationCtrl.time);
		if (animationTime >= delay.Value)
		{
			applyImpulse();
		}
	}

	private void applyImpulse()
	{
		UnityEngine.Vector3 value = force.Value;
		if (overrideY.Value)
		{
			value = new UnityEngine.Vector3(value.x, yValue.Value, value.z);
		}
		if (smartCap.Value)
		{
			UnityEngine.Vector3 velocity = playerCtrl.rigidbody.velocity;
			UnityEngine.Vector3 a = UnityEngine.Vector3.Min(velocity, value);
			UnityEngine.Vector3 b = UnityEngine.Vector3.Max(velocity, value);
			UnityEngine.Vector3 vector = velocity + value;
			// Per axis, the resulting velocity is kept between the old velocity and the force. For
			// example, velocity.x 1 and force.x 3 give a sum of 4, which is clamped to [1,3] as 3,
			// so only 2 is added.
			vector = UnityEngine.Vector3.Max(UnityEngine.Vector3.Min(vector, b), a);
			value = vector - velocity;
		}
		if (followFacing.Value && !playerCtrl.facingRight)
		{
			value = new UnityEngine.Vector3(-1f * value.x, value.y, value.z);
		}
		// When set, the impulse is added on top of setValue instead of the prior velocity.
		if (setVelocityBefore.Value)
		{
			playerCtrl.rigidbody.velocity = setValue.Value;
		}
		// VelocityChange ignores mass, so value is the exact change in velocity.
		playerCtrl.rigidbody.AddForce(value, UnityEngine.ForceMode.VelocityChange);
		Finish();
	}
}
