/*
 * Plays a named sidestep animation on a target player and, while the state runs, swaps to a second
 * animation when the z speed drops under a threshold, switching back once it rises again. Two
 * flags work as a latch so setAnimation is called once per crossing rather than every frame. The
 * target's animation controller is driven, while the speed check reads this action's own
 * playerCtrl.
 */
using UnityEngine;
using System;
using ZalveLor;

namespace ZalveLor
{
	public class PlaySidestepAnimation : PlayerStateAction
	{
		public override void Reset()
		{
			this.name = null;
			this.speed = 1f;
		}

		private PlayerController _target;

		[HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
		public HutongGames.PlayMaker.FsmOwnerDefault target;

		public HutongGames.PlayMaker.FsmString name;

		public HutongGames.PlayMaker.FsmString zeroVelocityName;

		public HutongGames.PlayMaker.FsmFloat ZVelocityThreshold;

		public HutongGames.PlayMaker.FsmFloat speed;

		private bool _underThreshold;
		private bool _belowAnimSet;

		private bool _aboveAnimSet = true;

		public override void OnEnter()
		{
			if (string.IsNullOrEmpty(this.name.Value))
			{
				UnityEngine.Debug.LogError(this.LogTag + "Animation had an empty name, skipping");
				base.Finish();
				return;
			}
			GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(this.target);
			this._target = ownerDefaultTarget.GetComponent<PlayerController>();
			// Starting with the above flag set means a first update above the threshold leaves the
			// animation just started alone, while one below it swaps at once.
			this._belowAnimSet = false;
			this._aboveAnimSet = true;
			try
			{
				this._target.AnimationCtrl.setAnimation(this.name.Value, true, 0f, 1f, false, false);
			}
			catch (ArgumentException ex)
			{
				UnityEngine.Debug.LogError(this.LogTag + "Animation not found: " + ex.StackTrace);
				base.Finish();
			}
			this._target.AnimationCtrl.timeScale = this.speed.Value;
		}

		public override void OnUpdate()
		{
			if (this.IsBelowVelocityTreshold())
			{
				if (!this._belowAnimSet)
				{
					this._belowAnimSet = true;
					this._aboveAnimSet = false;
					try
					{
						this._target.AnimationCtrl.setAnimation(this.zeroVelocityName.Value, true, 0f, 1f, false, false);
					}
					catch (ArgumentException ex)
					{
						UnityEngine.Debug.LogError(this.LogTag + "Animation not found: " + ex.StackTrace);
						base.Finish();
					}
				}
			}
			else if (!this._aboveAnimSet)
			{
				this._aboveAnimSet = true;
				this._belowAnimSet = false;
				try
				{
					this._target.AnimationCtrl.setAnimation(this.name.Value, true, 0f, 1f, false, false);
				}
				catch (ArgumentException ex2)
				{
					UnityEngine.Debug.LogError(this.LogTag + "Animation not found: " + ex2.StackTrace);
					base.Finish();
				}
			}
		}

		private string GetCurrentAnimationName()
		{
			return (!this._underThreshold) ? this.zeroVelocityName.Value : this.name.Value;
		}

		private bool IsBelowVelocityTreshold()
		{
			if (this.playerCtrl != null && this.playerCtrl.rigidbody != null)
			{
				// The absolute z speed is compared, so motion either way counts; e.g. z velocity
				// -0.3 with threshold 0.5 is below. A missing controller or rigidbody counts as
				// above the threshold.
				return Mathf.Abs(this.playerCtrl.rigidbody.velocity.z) < this.ZVelocityThreshold.Value;
			}
			return false;
		}
	}
}
