/*
 * Drives horizontal velocity from two animation curves sampled at the animation's progress, scaled
 * by direction and multiplier. Each frame, progress is animation time over endTime: it wraps for
 * looping clips and is clamped to 0..1 otherwise. The result is written straight to the rigidbody.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class TargetVelocityCurve : PlayerStateAction
{
	public FsmVector3 direction;
	public FsmVector3 multiplier;
	public FsmAnimationCurve curveX;
	public FsmAnimationCurve curveZ;
	public FsmBool followFacing;
	public FsmBool ignoreY;

	public override void Reset()
	{
		multiplier = Vector3.one;
		followFacing = false;
	}

	public override void OnUpdate()
	{
		if(playerCtrl != null)
		{
			float percentage;

			if (animationCtrl.loop) {
				// Example for a looping clip: time 3 with endTime 2 gives 1.5 % 1 = 0.5.
				percentage = animationCtrl.time / animationCtrl.endTime % 1;
			} else {
				percentage = Mathf.Clamp(animationCtrl.time / animationCtrl.endTime, 0, 1);
			}

			Vector3 curveVel = new Vector3(
				curveX.curve.Evaluate(percentage),
				0,
				curveZ.curve.Evaluate(percentage));
			Vector3 adjustedVelocity = direction.Value.Mul(multiplier.Value);
			var fullVel = curveVel.Mul(adjustedVelocity);
			var corrected = fullVel - playerCtrl.rigidbody.velocity;
			corrected.y = 0;

			if (followFacing.Value) {
				fullVel.x *= playerCtrl.facingRight ? 1 : -1;
			}

			// curveVel has a zero y, so fullVel.y is zero. Without ignoreY, the vertical velocity
			// is set to zero every frame.
			if (ignoreY.Value) {
				playerCtrl.rigidbody.velocity = new Vector3(fullVel.x, playerCtrl.rigidbody.velocity.y, fullVel.z);
			} else {
				playerCtrl.rigidbody.velocity = new Vector3(fullVel.x, fullVel.y, fullVel.z);
			}
		}
	}
}
