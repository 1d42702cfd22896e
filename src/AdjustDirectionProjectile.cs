/*
 * On entry, negates vector's x when the projectile's Rigidbody is moving toward negative x, then
 * finishes. Zero x velocity leaves it unchanged.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class AdjustDirectionProjectile : FsmStateAction
{
	[CheckForComponent(typeof(Rigidbody))]
	public FsmGameObject projectile;

	public FsmVector3 vector;
 
	public override void Reset() {
		vector = null;
	}
 
	public override void OnEnter()
	{
		Rigidbody rigidboby = projectile.Value.GetComponent<Rigidbody>();
	
		if (rigidboby.velocity.x < 0) {
			Vector3 tmp = vector.Value;
			vector.Value = new Vector3(-tmp.x, tmp.y, tmp.z);
		}
		
		Finish();
	}
}
