/*
 * Each frame, computes a NavMesh path from the AI player to a point beside its current target lock
 * and writes a direction toward the first corner after the start. The goal is the lock position
 * pushed offset further along x on the side where the lock sits relative to its player. The
 * direction uses the same margin and larger-axis normalization as the position-based variant.
 * OnEnter must allocate the path before OnUpdate fills it.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;
using UnityEngine.AI;

[ActionCategory("ZalveLor/AI")]
public class AIGetDirectionToTarget : AIPlayerStateAction
{
	public FsmVector2 distanceMargin;
	public FsmFloat offset;

	[UIHint(UIHint.Variable)]
	public FsmVector2 direction;

	// ================================
	private TargetLock targetLock {
		get { return aiTargetCtrl.currTarget; }
	}

	private Vector3 targetPosition {
		get { 
			// With no lock, or no player behind the lock, the goal becomes the world origin.
			if (targetLock == null) { return Vector3.zero; }
			
			PlayerController player = targetLock.targetPlayer;
			if (player == null) { return Vector3.zero; }
			
			float deltaX = targetLock.transform.position.x - player.transform.position.x;
			// For example, a lock at x 5 with its player at x 3 and offset 1 gives goal x 6. A
			// deltaX of zero or less shifts the goal left instead.
			float offsetDelta = (deltaX) > 0 ? offset.Value : -offset.Value;

			return targetLock.transform.position + offsetDelta * Vector3.right;
		}
	}

    // ================================
    NavMeshPath path;
	// ================================

	public override void Reset() {
        direction = null;
        distanceMargin = Vector2.zero;
        offset = 0f;
	}

    public override void OnEnter()
    {
        path = new NavMeshPath();
    }

    public override void OnUpdate()
    {
        Vector3 position = playerCtrl.transform.position;
        Vector3 tPosition = targetPosition;

        bool hasPath = NavMesh.CalculatePath(position, tPosition, NavMesh.AllAreas, path);
        // At least two corners are needed, because corners[0] is the start point. On failure,
        // direction keeps its last value.
        bool hasValidPath = path.status != NavMeshPathStatus.PathInvalid && path.corners.Length > 1;
        
        if (hasPath && hasValidPath) {

			for (int i = 0; i < path.corners.Length - 1; i++) {
				// Draws each path segment in red in the Scene view for debugging.
				Debug.DrawLine(path.corners[i], path.corners[i + 1], Color.red);
			}

			Vector3 nextTarget = path.corners[1];
			Vector3 selfPosition = playerCtrl.transform.position;
            
			Vector3 delta = nextTarget - selfPosition;

			float x = Mathf.Abs(delta.x) > distanceMargin.Value.x ? delta.x : 0;
			float y = Mathf.Abs(delta.z) > distanceMargin.Value.y ? delta.z : 0;

			// normalize
			float absX = Mathf.Abs(x);
			float absY = Mathf.Abs(y);
			// With delta (0.2, 3) and margin (0.5, 0.5), x is zeroed and the result is (0, 1).
			float mag = absX > absY ? 1f / absX : 1f / absY;
			mag = float.IsInfinity(mag) ? 1f : mag;

			direction.Value = mag * new Vector2(x, y);
		}
    }
}
