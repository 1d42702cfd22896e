/*
 * Picks a push or pull animation on entry from whether horizontal input points the way the player
 * faces, then swaps between them whenever the horizontal value in the player's moving-velocity
 * history changes sign.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	public class PlayTrashBinDragAnimation : PlayerStateAction
	{
		public override void OnEnter()
		{
			if (string.IsNullOrEmpty(this.pushAnimation.Value) || string.IsNullOrEmpty(this.pullAnimation.Value))
			{
				UnityEngine.Debug.LogError(this.LogTag + "Animation had an empty name (push or pull), skipping");
				base.Finish();
				return;
			}
			float input = InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.MoveHorizontal);
			InputFacingCompareResult inputFacingCompareResult;
			Utilities.FacingAndInputCoincide(this.playerCtrl, input, out inputFacingCompareResult);
			// If the comparison gives neither Equal nor Differ, no animation is set on entry and
			// the first sign change sets one.
			if (inputFacingCompareResult == InputFacingCompareResult.Equal)
			{
				this.SetAnimation(this.pushAnimation.Value);
			}
			else if (inputFacingCompareResult == InputFacingCompareResult.Differ)
			{
				this.SetAnimation(this.pullAnimation.Value);
			}
		}

		public override void OnUpdate()
		{
			this.CheckVelocityChange();
		}

		private void CheckVelocityChange()
		{
			float x = this.playerCtrl.MovingVelocityHistory[1].x;
			float x2 = this.playerCtrl.MovingVelocityHistory[0].x;
			// A change from x <= 0 at index 1 to x > 0 at index 0 selects pull when facing right
			// and push when facing left; the next branch mirrors this, and staying at 0 selects
			// nothing.
			if (x <= 0f && x2 > 0f)
			{
				this.SetAnimation((!this.playerCtrl.facingRight) ? this.pushAnimation.Value : this.pullAnimation.Value);
			}
			else if (x >= 0f && x2 < 0f)
			{
				this.SetAnimation((!this.playerCtrl.facingRight) ? this.pullAnimation.Value : this.pushAnimation.Value);
			}
		}

		private void SetAnimation(string animationName)
		{
			try
			{
				this.playerCtrl.AnimationCtrl.setAnimation(animationName, true, 0f, 1f, false, false);
			}
			catch (ArgumentException ex)
			{
				UnityEngine.Debug.LogError(this.LogTag + "Spine animation not found: " + ex.StackTrace);
				base.Finish();
			}
		}

		public HutongGames.PlayMaker.FsmString pushAnimation;

		public HutongGames.PlayMaker.FsmString pullAnimation;
	}
}
