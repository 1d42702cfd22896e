/*
 * Switches the player's stance to stanceId while the state is active, remembering the previous
 * stance on entry and restoring it on exit; a player without a stance controller is left
 * untouched.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class SetStance : PlayerStateAction {
        public FsmString stanceId;

        private string _oldStanceId;
    
        public override void OnEnter() {
            if (playerCtrl.StancesCtrl == null) {
                Finish();
                return;
            }
            _oldStanceId = playerCtrl.StancesCtrl.GetCurrentStance();
            playerCtrl.StancesCtrl.SetStance(stanceId.Value);
        }

        public override void OnExit() {
            if (playerCtrl.StancesCtrl == null) {
                Finish();
                return;
            }
            playerCtrl.StancesCtrl.SetStance(_oldStanceId);
        }
    }
}
