/*
 * Turns the AI player toward the player behind its current target lock, once on entry or every
 * frame when everyFrame is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Rewired;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AIFaceTarget : AIPlayerStateAction {
	// ===========================================

	public FsmBool everyFrame;

	private VirtualInputController inputCtrl;

	private PlayerController targetPlayer {
		get { return aiTargetCtrl.currTarget != null ?  aiTargetCtrl.currTarget.targetPlayer : null; }
	}
	// ===========================================

	public override void Reset() {
        everyFrame = false;
	}

    public override void OnEnter() {
        facePlayer();

		if (!everyFrame.Value) { Finish(); }
    }

    public override void OnUpdate() {
        facePlayer();
    }

	private void facePlayer() {
		if (targetPlayer != null) {
			// Faces right only when the target is strictly to the right, so an equal x faces left.
			// With no target, facing is left unchanged.
			playerCtrl.facingRight = targetPlayer.transform.position.x > playerCtrl.transform.position.x;
		}
	}
}
