/*
 * Raises a jump request with its launch force when Jump is pressed, and shapes vertical motion
 * each physics step. The Jumped event carries x from the current horizontal velocity, y from
 * verticalForce and z from the current depth velocity, and subscribers apply it. FixedUpdate also
 * maps horizontal input into processedHorizontalDelta and adds extra gravity for falling or short
 * jumps.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	public class JumpCtrl : PlayerBehaviour
	{
		public AnimationCurve yCurve;
		
		public float verticalForce = 14;
		public float fallMultiplier = 2.5f;
		public float lowJumpMultiplier = 2f;
		
		public float airVelocityGauge;

		public bool useFacingForHorizontal = true;
		
		public float processedHorizontalDelta;
		
		public bool jumping;

		private bool _didSetStartTime;
		private float _startTime;

		public class JumpEventArgs : EventArgs
		{
			public Vector3 force;
		}

		public event EventHandler<JumpEventArgs> Jumped;

		void Update ()
		{
			this.CheckInput ();
		}

		void FixedUpdate ()
		{
			this.ModulateAirVelocity ();
			
			this.CheckJump ();
		}

		private void CheckInput ()
		{
			if (!PlayerCtrl.inputCtrl.enabled)
				return;

			if (InputManager.GetInputDown (PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.Jump)) {
				
				if (!PlayerCtrl.SpecificInputCtrl.CanGetInput)
					return;
				
				// The force is built only when someone listens.
				if (Jumped != null) {
					var vel = PlayerCtrl.rigidbody.velocity;
					var horizontalDelta = vel.x;
					
					if (useFacingForHorizontal) {
						horizontalDelta = Mathf.Abs (horizontalDelta);

						// Keeps the speed but points it the way the player faces: vel.x of -3
						// while facing right gives 3.
						horizontalDelta *= PlayerCtrl.facingRight ? 1 : -1;
					}
					
					Jumped (this, new JumpEventArgs {
						force = new Vector3 () {
							x = horizontalDelta,
							y = this.verticalForce,
							z = vel.z
						}
					});
				}
			}
		}

		/// <summary>
		/// Computes the processed horizontal delta from the movement input given.
		/// </summary>
		private void ModulateAirVelocity ()
		{
			float input = InputManager.GetInput (
			              	PlayerCtrl.SpecificInputCtrl.inputSource,
			              	InputManager.InputAction.MoveHorizontal);
			          
			float axis;
			if (PlayerCtrl.facingRight) {
				axis = Utilities.Math.Normalize (input, -1, 1, -airVelocityGauge, 0);
			} else {
				axis = Utilities.Math.Normalize (input, -1, 1, 0            , airVelocityGauge);
			}
			
			// Zero input yields 0 instead of the mapped value.
			this.processedHorizontalDelta = input == 0? input : axis;
		}

		public void CheckJump ()
		{
			if (PlayerCtrl.rigidbody.velocity.y < 0) {
				
				if (!PlayerCtrl.didJump)
					return;
				
				// Adds (fallMultiplier - 1) times gravity; with gravity -9.81 and a multiplier of
				// 2.5 that is an extra -14.7 per second squared.
				PlayerCtrl.rigidbody.velocity += Physics.gravity.y * (this.fallMultiplier - 1)
				* Time.fixedDeltaTime
				* Vector3.up;

			} else if (PlayerCtrl.rigidbody.velocity.y > 0 && !PlayerCtrl.didJump) {
				
				// Rising without didJump gets (lowJumpMultiplier - 1) times gravity on top,
				// cutting the rise short.
				PlayerCtrl.rigidbody.velocity += Physics.gravity.y *
				(this.lowJumpMultiplier - 1)
				* Time.fixedDeltaTime
				* Vector3.up;
				
			}
		}
	}
}
