/*
 * Converts the NavMesh agent's velocity into a 2D vector, once on entry or every frame when
 * everyFrame is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/AI")]
public class AINavGetDirection : AIPlayerStateAction
{
	// ===========================================
	public FsmVector2 velocity;
	public FsmBool everyFrame;
	// ===========================================

	public override void Reset() {
		velocity = null;
		everyFrame = false;
	}
 
	public override void OnEnter() {
		updateVelocity();

		if (everyFrame.Value == false) Finish();
	}

	public override void OnUpdate() {
		updateVelocity();
	}

	private void updateVelocity() {
		Vector3 unityVelocity = navMeshAgent.velocity;
		// Depth (z) movement becomes the vector's y.
		float x = Mathf.Clamp(unityVelocity.x, -1, 1);
		float y = Mathf.Clamp(unityVelocity.z, -1, 1);

		// Dead zone: after clamping to [-1, 1], components smaller than 0.1 become 0, so a
		// velocity of (3, 0, 0.05) gives (1, 0).
		x = Mathf.Abs(x) < 0.1f ? 0 : x;
		y = Mathf.Abs(y) < 0.1f ? 0 : y;

		velocity.Value = new Vector2(x, y);

	}
}
