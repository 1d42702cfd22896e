/*
 * Turns stick input into an airborne movement vector in storeDirection on each update. z always
 * follows the vertical input times the z multiplier. While horizontal input is held during the
 * first timeToUpdateFacing seconds with Tech not pressed, x is set directly and facing follows its
 * sign. Later, or with Tech pressed, x is eased toward the target instead. With no horizontal
 * input, x keeps its last value.
 */
using HutongGames.PlayMaker;

using UnityEngine;

namespace ZalveLor
{
	public class AirborneHorizontalInputListener : PlayerStateAction
	{

		public FsmVector3 targetVelocityMul;
		public FsmVector3 storeDirection;
		public FsmFloat timeToUpdateFacing;
		public FsmFloat smoothTime;

		private float _startTime;

		public override void OnEnter()
		{
			// Zeroes x and z on entry so that no stale motion from an earlier state carries over,
			// while y is kept.
			var s = storeDirection.Value;
			s.x = s.z = 0f;
			storeDirection.Value = s;
			_startTime = Utilities.GetCurrentGameTime ();
		}

		public override void OnUpdate()
		{
			var h = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
			var v = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveVertical);

			var vector3 = storeDirection.Value;
			vector3.z = v * targetVelocityMul.Value.z;



			if (h != 0f)
			{
				var changedFacingDir = Utilities.GetElapsedTimeSince (_startTime) <= timeToUpdateFacing.Value;
				// Reads the Tech input from this fighter's input controller.
				var mayancarry = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Tech) <= 0f;

				if (changedFacingDir && mayancarry)
				{
					vector3.x = h * targetVelocityMul.Value.x;
					playerCtrl.facingRight = vector3.x > 0f;
				}
				else
				{
					vector3.x = SmoothlyUpdateVelocity (h);
				}
			}

			storeDirection.Value = vector3;
		}

		private float SmoothlyUpdateVelocity(float h)
		{
			var vel = playerCtrl.rigidbody.velocity.x;
			var target = h * targetVelocityMul.Value.x;
			// smoothTime is used as the interpolation fraction, clamped to 0..1, not as a
			// duration; for example, a velocity of 2, a target of 6 and a smoothTime of 0.5 give
			// 4.
			var result = Mathf.SmoothStep (vel, target, smoothTime.Value); 

			return result;
		}
	}
}
