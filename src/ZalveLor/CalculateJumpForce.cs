/*
 * Writes a jump force x into forceVector from the player's current x velocity, keeping its sign
 * but raising its size to at least minXValue; y and z are kept.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class CalculateJumpForce : PlayerStateAction
	{
		public FsmVector3 forceVector;
		public float minXValue;

		public override void OnEnter()
		{
			Vector3 velocity = playerCtrl.rigidbody.velocity;
			// Examples with minXValue 5: vx -2 gives -5, and vx 8 gives 8. vx 0 gives +5, since
			// Mathf.Sign(0) returns 1.
			float force = Mathf.Max(Mathf.Abs(velocity.x), minXValue) * Mathf.Sign(velocity.x);

			forceVector.Value = new Vector3(force, forceVector.Value.y, forceVector.Value.z);
		}
	}
}
