/*
 * While its state is active, handles the AITargetCtrl TargetChanged event by optionally adopting
 * the new lock and sending changedTargetEvent. With onlyIfDifferentPlayer set, a change between
 * two locks on the same player is ignored.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	[ActionCategory("ZalveLor/AI")]
	public class AICheckChangedTarget : AIPlayerStateAction
	{
		// ===========================================
		public FsmBool updateTarget;
		public FsmEvent changedTargetEvent;		
		public FsmBool onlyIfDifferentPlayer;

		private AITargetCtrl _aiTargetCtrl;
		// ===========================================
		public override void Reset() {
			updateTarget = true;
            changedTargetEvent = null;
			onlyIfDifferentPlayer = true;
		}

        public override void OnEnter()
        {
			// Subscribed on entry and removed in OnExit on the same cached controller.
			_aiTargetCtrl = playerCtrl.GetComponentInChildren<AITargetCtrl>();
			_aiTargetCtrl.TargetChanged += OnTargetChange;
        }

        public override void OnExit()
        {
			_aiTargetCtrl.TargetChanged -= OnTargetChange;
        }

		// ===========================================
		private void OnTargetChange(object sender, AITargetEventArgs args) {
			PlayerController prevPlayer = args.prevLock != null ? args.prevLock.targetPlayer : null;
			PlayerController nextPlayer = args.nextLock != null ? args.nextLock.targetPlayer : null;
			// Missing locks map to null players, so a change from null to null counts as the same
			// player, while null to a player counts as different.
			bool isSamePlayer = prevPlayer == nextPlayer;

			// When onlyIfDifferentPlayer is off, every change passes; when it is on, only changes
			// where the players differ pass, and neither the target nor the event is touched
			// otherwise.
			if (!onlyIfDifferentPlayer.Value || isSamePlayer == false) {
				if (updateTarget.Value) {
					_aiTargetCtrl.currTarget = args.nextLock;
				}

				Fsm.Event(changedTargetEvent);
			}
		}
		// ===========================================
	}
}
