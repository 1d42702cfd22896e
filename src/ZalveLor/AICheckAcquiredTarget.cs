/*
 * While its state is active, listens for the AITargetCtrl TargetAcquired event and forwards it as
 * an FSM event, optionally making the announced lock the current target.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/AI")]
    public class AICheckAcquiredTarget : AIPlayerStateAction
    {
        // ===========================================
        public FsmBool updateTarget;
        public FsmEvent acquiredTargetEvent;

        private AITargetCtrl _aiTargetCtrl;

        // ===========================================
        public override void Reset() {
            updateTarget = true;
            acquiredTargetEvent = null;
        }

        public override void OnEnter() {
			// The controller is fetched from the player's children on entry. OnExit unsubscribes
			// from that same instance, so the handler does not outlive the state.
			_aiTargetCtrl = playerCtrl.GetComponentInChildren<AITargetCtrl>();
			_aiTargetCtrl.TargetAcquired += OnTargetAcquired;		
        }

        public override void OnExit()
        {
            _aiTargetCtrl.TargetAcquired -= OnTargetAcquired;
        }

		private void OnTargetAcquired(object sender, AITargetEventArgs args) {
			if (updateTarget.Value) {
				// The lock is adopted before the event is sent, so the next state already sees it
				// as current.
				_aiTargetCtrl.currTarget = args.nextLock;
			}

			Fsm.Event(acquiredTargetEvent);
		}
		// ===========================================
    }
}
