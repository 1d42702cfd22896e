/*
 * On entry, optionally replaces the AI target controller's current target with its best target,
 * then sends hasTargetEvent or noTargetEvent depending on whether a current target exists, and
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;
 
namespace ZalveLor {
	[ActionCategory("ZalveLor/AI")]
	public class AICheckTarget : AIPlayerStateAction
	{
		// ===========================================
		public FsmEvent hasTargetEvent;
		public FsmEvent noTargetEvent;

		public FsmBool updateTarget;
		// ===========================================


		public override void Reset() {
			hasTargetEvent = null;
			noTargetEvent = null;
			updateTarget = true;
		}
	 
		public override void OnEnter() {
			if (updateTarget.Value == true) {
				// A null bestTarget clears the current target, which leads to noTargetEvent.
				aiTargetCtrl.currTarget = aiTargetCtrl.bestTarget;
			}

			bool hasTarget = aiTargetCtrl.currTarget != null;

			Fsm.Event(hasTarget ? hasTargetEvent : noTargetEvent);
			Finish();
		}
	}
}
