/*
 * PlayMaker action that, on entry, sets the player's rigidbody velocity to targetVelocity with one
 * VelocityChange impulse, leaving each axis flagged as ignored at its current speed.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class SetVelocity : PlayerStateAction
{
	public FsmVector3 targetVelocity;
	public FsmBool ignoreX;
	public FsmBool ignoreY;
	public FsmBool ignoreZ;

	public override void Reset()
	{
		this.targetVelocity = (FsmVector3)Vector3.zero;
		this.ignoreX = (FsmBool)false;
		this.ignoreY = (FsmBool)false;
		this.ignoreZ = (FsmBool)false;
	}

	public override void OnEnter()
	{
		// The impulse is target minus current velocity, e.g. target (5,0,0) with current (2,3,0)
		// adds (3,-3,0); zeroing a component keeps that axis unchanged.
		Vector3 force = this.targetVelocity.Value - this.playerCtrl.rigidbody.velocity;

		if (ignoreX.Value) {
			force.x = 0f;
		}
		if (ignoreY.Value) {
			force.y = 0f;
		}
		if (ignoreZ.Value) {
			force.z = 0f;
		}

		playerCtrl.rigidbody.AddForce(force, ForceMode.VelocityChange); 
	}
}
