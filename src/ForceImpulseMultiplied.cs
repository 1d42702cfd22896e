/// <summary>
/// Once the animation time reaches delay, combines force with multiplier through Vector3Ext.Mul. It
/// adds the result as a velocity change to the PlayerController on the owner or its parents, then
/// clamps that rigidbody's speed to PlayerController.VELOCITY_CAP.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class ForceImpulseMultiplied : PlayerStateAction
{
	public HutongGames.PlayMaker.FsmFloat delay;

	public HutongGames.PlayMaker.FsmVector3 force;

	public HutongGames.PlayMaker.FsmVector3 multiplier;

	/// <summary>
	/// An infinite animation time is read as 0.
	/// </summary>
	private float currTime
	{
		get
		{
			return (animationCtrl.time == float.PositiveInfinity) ? 0f : animationCtrl.time;
		}
	}

	public override void Reset()
	{
		delay = 0f;
		force = UnityEngine.Vector3.zero;
		multiplier = UnityEngine.Vector3.one;
	}

	public override void OnEnter()
	{
		// The check also runs on entry, so a delay of 0 or less applies in the same frame.
		checkApply();
	}

	public override void OnUpdate()
	{
		checkApply();
	}

	private void checkApply()
	{
		if (delay.Value <= currTime)
		{
			PlayerController componentInParent = base.Owner.GetComponentInParent<PlayerController>();
			if (componentInParent != null)
			{
				UnityEngine.Vector3 force = Vector3Ext.Mul(this.force.Value, multiplier.Value);
				componentInParent.rigidbody.AddForce(force, UnityEngine.ForceMode.VelocityChange);
				componentInParent.rigidbody.velocity = UnityEngine.Vector3.ClampMagnitude(componentInParent.rigidbody.velocity, PlayerController.VELOCITY_CAP);
			}
			// The action finishes even when no PlayerController is found, so a missing controller
			// just ends it.
			Finish();
		}
	}
}
