/*
 * Each update, overwrites the player rigidbody's velocity on each axis whose mask is on with that
 * axis of the configured velocity. Unmasked axes keep whatever physics left there.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class ConstantVelocity : PlayerStateAction {
	public FsmVector3 velocity;

	public FsmBool maskX;
	public FsmBool maskY;
	public FsmBool maskZ;
		
	public override void Reset(){
		velocity = Vector3.zero;

		maskX = false;
		maskY = false;
		maskZ = false;
	}

	public override void OnUpdate(){
		// Without a player controller the action does nothing.
		if (playerCtrl != null) {
			Vector3 newVelocity = playerCtrl.rigidbody.velocity;

			if(maskX.Value)
				newVelocity.x = velocity.Value.x;
			
			if(maskY.Value)
				newVelocity.y = velocity.Value.y;
			
			if(maskZ.Value)
				newVelocity.z = velocity.Value.z;
			
			playerCtrl.rigidbody.velocity = newVelocity;
		}
	}
}
