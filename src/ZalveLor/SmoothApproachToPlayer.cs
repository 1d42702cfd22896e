/*
 * PlayMaker action that moves the acting player toward the nearest ApproachTargetCtrl found under
 * the target object, damping the motion on the selected axes every frame. Defaults pull on x and z
 * with a 0.07 s smooth time and stop on arrival. The action finishes at once when no approach
 * point exists.
 */
using ProBuilder2.Common;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;

namespace ZalveLor 
{
	public class SmoothApproachToPlayer : PlayerStateAction {
		public FsmGameObject target;
		public FsmFloat pullTime;
		public FsmBool stopPullingOnArrival;
		public bool pullX;
		public bool pullY;
		public bool pullZ;

		private GameObject _closestTarget;

		public override void Reset()
		{
			this.pullTime = 0.07f;
			this.stopPullingOnArrival = true;
			this.pullX = true;
			this.pullY = false;
			this.pullZ = true;
		}

		public override void OnEnter()
		{
			// The closest target is chosen once on entry; Approach finishes when it is null.
			this.GetClosestTarget();
			this.Approach();
		}
		
		public override void OnUpdate()
		{
			this.Approach();
		}

		private void GetClosestTarget()
		{
			this._closestTarget = null;
			if (this.target.IsNone || this.target.Value == null) 
			{
				return;
			}
			ApproachTargetCtrl[] possibleTargets = this.target.Value.GetComponentsInChildren<ApproachTargetCtrl>();
			// GetComponentsInChildren also searches the target itself, so an ApproachTargetCtrl on
			// the root is a candidate.
			this._closestTarget = Utilities.GetClosestObject(this.playerCtrl.gameObject, possibleTargets.Select(t => t.gameObject).ToArray());
		}

		private void Approach()
		{
			// This also finishes the action if the chosen point is destroyed mid-approach, since a
			// destroyed Unity object compares equal to null.
			if (this._closestTarget == null)
			{
				base.Finish();
				return;
			}
			Vector3 start = this.playerCtrl.transform.position;
			Vector3 zero = Vector3.zero;
			// A fresh zero velocity each call means each frame damps from rest toward the point.
			Vector3 vector = Vector3.SmoothDamp(start, this._closestTarget.transform.position, ref zero, this.pullTime.Value);
			// Unpulled axes are reset to the player's current coordinates, so they never move.
			if (!this.pullX)
			{
				vector.x = this.playerCtrl.transform.position.x;
			}
			if (!this.pullY)
			{
				vector.y = this.playerCtrl.transform.position.y;
			}
			if (!this.pullZ)
			{
				vector.z = this.playerCtrl.transform.position.z;
			}
			this.playerCtrl.transform.position = vector;
			// Arrival is checked against the chosen approach point on the pulled axes only.
			Vector3 targetPos = this._closestTarget.transform.position;
			// On unpulled axes the goal copies the player's own coordinate, e.g. pullY false with
			// target y 5 and player y 0 gives goal y 0, so that axis never blocks arrival.
			Vector3 goal = new Vector3(this.pullX ? targetPos.x : vector.x, this.pullY ? targetPos.y : vector.y, this.pullZ ? targetPos.z : vector.z);
			if (this.stopPullingOnArrival.Value && pb_Math.Approx3(this.playerCtrl.transform.position, goal, 0.0001f))
			{
				base.Finish();
			}
		}
	}
}
