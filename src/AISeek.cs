/*
 * Steers an AI fighter toward its current target by computing a NavMesh path on each update and
 * writing a two-axis direction. The destination is the lock's position shifted along x by offset,
 * away from the targeted player on the lock's side. The raw step toward the next path corner is
 * blended with the current velocity, the increase is capped, small axes are zeroed, and the result
 * is rescaled so that its larger axis has magnitude 1.
 */
using HutongGames.PlayMaker;

using UnityEngine;
using UnityEngine.AI;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AISeek : AIPlayerStateAction
{
	public FsmVector2 distanceMargin;
	public FsmFloat offset;
	public FsmFloat maxDeltaSpeed;
	[UIHint(UIHint.Variable)]
	public FsmVector2 direction;
	NavMeshPath path;

	ZalveLor.TargetLock targetLock
	{
		get
		{
			return aiTargetCtrl.currTarget;
		}
	}

	Vector3 targetPosition
	{
		get
		{
			var p = targetLock.targetPlayer;
			var xDist = targetLock.transform.position.x - p.transform.position.x;
			var offset = xDist > 0 ? this.offset.Value : -this.offset.Value;
			return targetLock.transform.position + offset * Vector3.right;
		}
	}

	public override void Reset ()
	{
		direction = null;
		distanceMargin = Vector2.zero;
		offset = 0f;
		maxDeltaSpeed = 2f;
	}

	public override void OnEnter ()
	{
		path = new NavMeshPath ();
	}

	public override void OnUpdate ()
	{
		// With no lock, or no targeted player, the direction is zeroed so the fighter stops.
		if (targetLock == null || targetLock.targetPlayer == null)
		{
			direction.Value = Vector2.zero;
			return;
		}

		var p1 = playerCtrl.transform.position;
		var p2 = targetPosition;

		var pathRes = NavMesh.CalculatePath (p1, p2, NavMesh.AllAreas, path);

		// corners[0] is the start point, so at least two corners are needed to have a next
		// waypoint. If no usable path is found, the previous direction is left unchanged.
		if (pathRes && path.status != NavMeshPathStatus.PathInvalid && path.corners.Length > 1)
		{

			for (var i = 0; i < path.corners.Length - 1; i++)
			{
				Debug.DrawLine (path.corners [i], path.corners [i+1], Color.red);
			}

			var nextCorner = path.corners [1];
			var dirV3 = nextCorner - playerCtrl.transform.position;
			// Projects the 3D step onto world x and z, giving horizontal and depth components.
			var dirV2 = new Vector2 (Vector3.Dot (dirV3, Vector3.right), Vector3.Dot (dirV3, Vector3.forward));

			var currVelocity = new Vector2 (playerCtrl.rigidbody.velocity.x, playerCtrl.rigidbody.velocity.z);
			// Scales the velocity so that its larger axis magnitude becomes 1; for example, (3,
			// -1.5) becomes (1, -0.5). At rest, 1/0 is infinity, so the factor falls back to 1.
			var max = Mathf.Abs (currVelocity.x) > Mathf.Abs (currVelocity.y) ? Mathf.Abs (currVelocity.x) : Mathf.Abs (currVelocity.y);
			var normalizer = 1 / max;
			normalizer = float.IsInfinity (normalizer) ? 1 : normalizer;
			currVelocity *= normalizer;

			var deltaVelocity = dirV2 - currVelocity;

			// Only the positive side is capped; with a maxDeltaSpeed of 2, a delta of (3, -5)
			// becomes (2, -5).
			deltaVelocity.x = Mathf.Min (deltaVelocity.x, maxDeltaSpeed.Value);
			deltaVelocity.y = Mathf.Min (deltaVelocity.y, maxDeltaSpeed.Value);

			var globalVelocity = currVelocity + deltaVelocity;

			// An axis whose magnitude does not exceed its distanceMargin is zeroed, acting as a
			// dead zone for each axis.
			var x = Mathf.Abs (globalVelocity.x) > distanceMargin.Value.x ? globalVelocity.x : 0f;
			var y = Mathf.Abs (globalVelocity.y) > distanceMargin.Value.y ? globalVelocity.y : 0f;

			max = Mathf.Abs (x) > Mathf.Abs (y) ? Mathf.Abs (x) : Mathf.Abs (y);
			// Rescales so that the larger axis has magnitude 1; for example, (0.5, -0.25) becomes
			// (1, -0.5). If both axes are zero, the factor becomes 1 and the direction stays zero.
			normalizer = 1 / max;

			normalizer = float.IsInfinity (normalizer) ? 1 : normalizer;
			this.direction.Value = normalizer * new Vector2 (x, y);
		}
	}
}
