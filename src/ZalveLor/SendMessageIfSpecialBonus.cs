/*
 * When a bonus special move is valid and matches compareWith (or any combo is allowed), shows
 * messageIfBonus through the scene's ComboMessagesCtrl and can raise a named event; every path
 * finishes on entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class SendMessageIfSpecialBonus : PlayerStateAction {
		public FsmString messageIfBonus;
		public SpecialMovesManager.SpecialMoveType compareWith;
		public FsmBool anyComboAllowed;
		public FsmBool triggerEvent;
		public FsmString eventName;

		private ComboMessagesCtrl _m;
		public override void OnEnter() {
			if (playerCtrl.SpecialMovesCtrl.isBonusSpecialMoveValid) {
				
				bool anyCombo = anyComboAllowed.Value;
				var typeOk = playerCtrl.SpecialMovesCtrl.currentBonusSpecialMove == compareWith;
				if (anyCombo || typeOk) {

					_m = Object.FindObjectOfType<ComboMessagesCtrl>();
					// Without a ComboMessagesCtrl, no message, event or achievement happens.
					if (_m == null) {
						Debug.Log("No ComboMessagesCtrl in this scene.");
						Finish();
						return;
					}
					_m.AddMessage(messageIfBonus.Value);
					if(triggerEvent.Value) {
						// Two event names also unlock their matching achievements; any other name
						// only raises the event.
						EventsManager.TriggerEvent(eventName.Value);

						// Special achievement cases
						if (eventName.Value == "FullKickComboDone") {
							GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_DO_FULL_KICK_COMBO);
						} else if (eventName.Value == "FullStompComboDone") {
							GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_DO_FULL_STOMP_COMBO);
						}
					}
						
					
				}
			}

			Finish();
		}
	}
}
