/*
 * PlayMaker action that drags the controlled player toward a target object plus an offset, once on
 * entry and again on every update. OnEnter records the start position and start time that
 * PullPlayer uses for lerp progress. _canPull latches off on arrival when stopPullingAfter is set,
 * and forceExit finishes the action on arrival.
 */
using UnityEngine;
using ProBuilder2.Common;
using HutongGames.PlayMaker;

namespace ExitLimb 
{
	public class SmoothGetPulled : PlayerStateAction
	{
		public FsmGameObject target;
		public FsmVector3 offset;

		public FsmBool forceExit;

		public FsmBool stopPullingAfter;
		public FsmFloat pullTime;

		public FsmBool useLerp;

		private Vector3 _startPosition;
		private float _startTime;
		private bool _canPull = true;

		public override void Reset()
		{
			this.target = null;
			this.offset = null;
			this.pullTime = 0.05f;
		}

		public override void OnEnter()
		{
			this._canPull = true;
			if (this.target.Value == null)
			{
				return;
			}
			this._startPosition = this.playerCtrl.transform.position;
			this._startTime = Utilities.GetCurrentGameTime();
			this.PullPlayer();
		}

		public override void OnUpdate()
		{
			this.PullPlayer();
		}

		private void PullPlayer()
		{
			if (this.target.Value == null || !this._canPull)
			{
				return;
			}
			Vector3 value = this.offset.Value;
			// The offset's x is mirrored only when the target lies to the player's left and the
			// player faces left.
			if (this.target.Value.transform.position.x - this.playerCtrl.transform.position.x < 0f && !this.playerCtrl.facingRight)
			{
				value.x = -value.x;
			}
			Vector3 position = this.playerCtrl.transform.position;
			Vector3 vector = this.target.Value.transform.position + value;
			float elapsedTimeSince = Utilities.GetElapsedTimeSince(this._startTime);
			// t is the fraction of pullTime elapsed, e.g. 0.025 s into a 0.05 s pull gives t =
			// 0.5; Vector3.Lerp clamps t to 1, so the lerp path stops at the goal.
			float t = elapsedTimeSince / this.pullTime.Value;
			Vector3 zero = Vector3.zero;
			// SmoothDamp gets a fresh zero velocity on each call, so every frame damps from rest
			// instead of carrying speed over.
			this.playerCtrl.transform.position = this.useLerp.Value ? Vector3.Lerp(this._startPosition, vector, t) : Vector3.SmoothDamp(position, vector, ref zero, this.pullTime.Value);
			// This compares the player with target + offset, so it matches once the player arrives.
			if (this.stopPullingAfter != null && this.stopPullingAfter.Value && pb_Math.Approx3(this.playerCtrl.transform.position, vector, 0.0001f))
			{
				this._canPull = false;
			}
			if (this.forceExit != null && this.forceExit.Value && pb_Math.Approx3(this.playerCtrl.transform.position, vector, 0.0001f))
			{
				base.Finish();
			}
		}
	}
}
