/*
 * While its state is active, handles the AITargetCtrl TargetLost event. It optionally sets the
 * current target to the next lock the event carries, which may be null, and sends lostTargetEvent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	[ActionCategory("ZalveLor/AI")]
	public class AICheckLostTarget : AIPlayerStateAction
	{
		// ===========================================
		public FsmBool updateTarget;
		public FsmEvent lostTargetEvent;

		private AITargetCtrl _aiTargetCtrl;
		// ===========================================
		public override void Reset() {
			updateTarget = true;
            lostTargetEvent = null;
		}

        public override void OnEnter()
        {
			// Subscribed on entry and removed in OnExit on the same cached controller.
			_aiTargetCtrl = playerCtrl.GetComponentInChildren<AITargetCtrl>();
			_aiTargetCtrl.TargetLost += OnTargetLost;
        }

		public override void OnExit()
        {
			_aiTargetCtrl.TargetLost -= OnTargetLost;
        }

		// ===========================================
		private void OnTargetLost(object sender, AITargetEventArgs args) {
			if (updateTarget.Value) {
				// When the controller's debug flag is on, logs the player being switched to, or
				// null when there is no next lock.
				if (_aiTargetCtrl.debug) {
					PlayerController newPlayer = args.nextLock != null ? args.nextLock.targetPlayer : null;
					Debug.LogFormat("Updating target to: {0}", newPlayer);
				}

				_aiTargetCtrl.currTarget = args.nextLock;
			}

			Fsm.Event(lostTargetEvent);
		}
		// ===========================================
	}
}
