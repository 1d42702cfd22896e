/*
 * Every frame, combines force with the multiplier vector through Mul and applies the result to the
 * player's rigidbody as an acceleration.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory ("ZalveLor")]
public class ConstantForceMultiplied : PlayerStateAction
{
	public FsmVector3 force;
	public FsmVector3 multiplier;

	public ConstantForceMultiplied()
	{
	}

	public override void Reset()
	{
		force = Vector3.zero; 
		// A multiplier of Vector3.one is the neutral default for the Mul call below.
		multiplier = Vector3.one;
	}

	public override void OnUpdate()
	{
		if(playerCtrl != null)
		{
			Vector3 multipliedForce = force.Value.Mul( multiplier.Value );
			playerCtrl.rigidbody.AddForce( multipliedForce, ForceMode.Acceleration );
		}
	}
}
