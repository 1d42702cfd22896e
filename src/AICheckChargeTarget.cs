/*
 * On entry, sends chargeEvent if the AI target controller's current lock is in the Charge position
 * and notChargeEvent otherwise, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AICheckChargeTarget : AIPlayerStateAction
{
	// ===========================================
	public FsmEvent chargeEvent;
	public FsmEvent notChargeEvent;
 
	public override void Reset() {
		chargeEvent = null;
		notChargeEvent = null;
	}
 
	public override void OnEnter() {
		TargetLock target = aiTargetCtrl.currTarget;
		// A null current target counts as not charging, so notChargeEvent fires.
		bool isChargeTarget = target != null && target.position == TargetLock.Position.Charge;

		Fsm.Event(isChargeTarget ? chargeEvent : notChargeEvent);
		Finish();
	}
	// ===========================================
}
