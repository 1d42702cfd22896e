/*
 * On entry, copies the "Target" object variable from the player-detection FSM into target and
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AIGetTarget : AIPlayerStateAction {
	// ===========================================
	[ObjectType(typeof(TargetLock))]
	public FsmObject target;

	// ===========================================

	public override void Reset() {
        target = null;
	}

    public override void OnEnter()
    {
		target.Value = playerDetectionFsm.FsmVariables.GetFsmObject("Target").Value;
		Finish();
    }
}
