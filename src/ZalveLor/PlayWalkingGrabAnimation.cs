/*
 * Chooses a push or pull animation on entry from the sign of the player's rigidbody x velocity,
 * then swaps between them whenever the horizontal value in the moving-velocity history changes
 * sign.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	public class PlayWalkingGrabAnimation : PlayerStateAction
	{
		public override void OnEnter()
		{
			if (string.IsNullOrEmpty(this.pushAnimation.Value) || string.IsNullOrEmpty(this.pullAnimation.Value))
			{
				UnityEngine.Debug.LogError(this.LogTag + "Animation had an empty name (push or pull), skipping");
				base.Finish();
				return;
			}
			// Zero counts as push, so a standing start opens with the push animation.
			if (this.playerCtrl.rigidbody.velocity.x >= 0f)
			{
				this.SetAnimation(this.pushAnimation.Value);
			}
			else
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
			// Going from non-positive x at index 1 to positive x at index 0 plays pull when facing
			// right and push when facing left; the next branch mirrors this.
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
