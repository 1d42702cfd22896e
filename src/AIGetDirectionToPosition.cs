/*
 * Each frame, writes into direction a 2D step toward targetPosition on the ground plane, with
 * world z mapped to y and offsets within distanceMargin zeroed.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AIGetDirectionToPosition : AIPlayerStateAction
{
	public FsmVector3 targetPosition;
	public FsmFloat minDistance;
	public FsmVector2 distanceMargin;

	public FsmVector2 direction;

	public override void Reset() {
        direction = null;
	}

	public override void OnUpdate() {
		Vector3 tPosition = targetPosition.Value;
		Vector3 selfPosition = playerCtrl.transform.position;
		Vector3 delta = tPosition - selfPosition;

		float x = Mathf.Abs(delta.x) > distanceMargin.Value.x ? delta.x : 0;
		float y = Mathf.Abs(delta.z) > distanceMargin.Value.y ? delta.z : 0;

		// normalize
		float absX = Mathf.Abs(x);
		float absY = Mathf.Abs(y);
		// Scales so the larger axis becomes ±1: a delta of (4, -2) gives mag 0.25 and (1, -0.5).
		// When both axes are zero, the infinite mag is replaced by 1, giving zero.
		float mag = absX > absY ? 1f / absX : 1f / absY;
		mag = float.IsInfinity(mag) ? 1f : mag;

		direction.Value = mag * new Vector3(x, y);
	}
}
