/*
 * Moves the player along x by the change in a curve sampled at the animation's normalized time,
 * and moves the skeleton's local x back by the same amount. OnEnter takes the first child
 * MeshRenderer's transform as the skeleton, saves its local position and seeds lastOffset from the
 * curves. OnUpdate applies per-frame deltas, and OnExit restores the saved local position. Only
 * the x curve moves anything in OnUpdate; applyY and applyZ affect only the seeding.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class ApplyRootMotionCurve : PlayerStateAction
{
	public FsmAnimationCurve offsetX;
	public FsmAnimationCurve offsetY;
	public FsmAnimationCurve offsetZ;
	public FsmVector3 multiplier;
	public FsmBool applyX, applyY, applyZ;
	public FsmBool compensate;

	private Transform skeleton;
	private Vector3 skeletonInitialOffset;
	private Vector3 lastOffset;

	public override void Reset()
	{
		// The default flat zero curves mean nothing moves until a curve is edited.
		offsetX = new FsmAnimationCurve();
		offsetX.curve = AnimationCurve.Linear(0, 0, 1, 0);

		offsetY = new FsmAnimationCurve();
		offsetY.curve = AnimationCurve.Linear(0, 0, 1, 0);

		offsetZ = new FsmAnimationCurve();
		offsetZ.curve = AnimationCurve.Linear(0, 0, 1, 0);

		applyX = true;
		applyY = false;
		applyZ = false;
		multiplier = Vector3.one;
		compensate = true;
	}

	public override void OnEnter()
	{
		skeleton = playerCtrl.GetComponentInChildren<MeshRenderer>().transform;
		skeletonInitialOffset = skeleton.localPosition;
		lastOffset = Vector3.zero;
		// A normalized time of 1 or more is treated as 0, so seeding starts from the beginning of
		// the curve.
		float initialTime = animationCtrl.normalizedTime < 1 ? animationCtrl.normalizedTime : 0;

		if (applyX.Value) lastOffset.x = offsetX.curve.Evaluate(initialTime);
		if (applyY.Value) lastOffset.y = offsetY.curve.Evaluate(initialTime);
		if (applyZ.Value) lastOffset.z = offsetZ.curve.Evaluate(initialTime);
	}

	public override void OnUpdate()
	{
		Vector3 playerPos = playerCtrl.transform.position;
		Vector3 skeletonPos = skeleton.localPosition;
		if (applyX.Value)
		{
			float newXValue = offsetX.curve.Evaluate(animationCtrl.normalizedTime);
			// Example: last 0.3, new 0.5, multiplier.x 2 gives delta 0.4. Facing left, the
			// player's x drops by 0.4, and the skeleton's local x drops by 0.4 as well.
			float delta = (newXValue - lastOffset.x) * multiplier.Value.x;
			float rightMultiplier = playerCtrl.facingRight ? 1f : -1f;
			playerPos.x += delta * rightMultiplier;
			skeletonPos.x -= delta;
			lastOffset.x = newXValue;
		}

		playerCtrl.transform.position = playerPos;
		skeleton.localPosition = skeletonPos;
	}

	public override void OnExit()
	{
		skeleton.localPosition = skeletonInitialOffset;
	}
}
