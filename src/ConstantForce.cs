/*
 * Every frame while the state is active, pushes the player's rigidbody by force scaled by
 * multiplier.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory ("ZalveLor")]
public class ConstantForce : PlayerStateAction
{
	public FsmVector3 force;
	public FsmFloat multiplier;

	public ConstantForce()
	{
	}

	public override void Reset()
	{
		force = Vector3.zero;
		multiplier = 1f;
	}

	public override void OnUpdate()
	{
		if(playerCtrl != null)
		{
			// ForceMode.Acceleration ignores the body's mass. Because this runs per rendered
			// frame, the total push depends on frame rate.
			playerCtrl.rigidbody.AddForce(force.Value * multiplier.Value, ForceMode.Acceleration);
		}
	}
}
