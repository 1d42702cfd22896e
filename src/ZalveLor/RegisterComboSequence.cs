/*
 * Adds this action's coin and adrenaline rewards to the ComboSequenceTargetCtrl found under the
 * enemy player. It finishes at once whether or not the enemy and the controller are present.
 */
using UnityEngine;

namespace ZalveLor
{
    public class RegisterComboSequence : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmGameObject enemyPlayer;
        public ComboSequenceManager.ComboName combo;
        public ComboSequenceManager.ComboState comboState;
        public HutongGames.PlayMaker.FsmInt coinReward;
        public HutongGames.PlayMaker.FsmFloat adrenalineReward;

        private ComboSequenceTargetCtrl _t;

        public override void OnEnter()
        {
            // With no enemy or no target controller, the action ends without granting anything.
            if (enemyPlayer.Value == null)
            {
                Finish();
                return;
            }

            _t = enemyPlayer.Value.GetComponentInChildren<ComboSequenceTargetCtrl>();

            if (_t == null)
            {
                Finish();
                return;
            }

            _t.IncreaseCurrentCoinReward(coinReward.Value);
            _t.IncreaseCurrentAdrenalineReward(adrenalineReward.Value);
            Finish();
        }
    }
}
