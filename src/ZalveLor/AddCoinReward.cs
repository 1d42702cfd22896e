/*
 * On state entry, raises the current coin reward on the ComboSequenceTargetCtrl under the enemy's
 * PlayerController by amount.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class AddCoinReward : PlayerStateAction
    {
        public FsmGameObject enemy;
        public FsmInt amount;

        private PlayerController _targetPlayer;

        public AddCoinReward()
        {
        }

        public override void OnEnter()
        {
            _targetPlayer = enemy.Value.GetComponent<PlayerController>();
            if (_targetPlayer == null)
            {
                Finish();
                return;
            }

            var comboTargetCtrl = _targetPlayer.GetComponentInChildren<ComboSequenceTargetCtrl>();
            // When the enemy has a PlayerController but no ComboSequenceTargetCtrl, nothing is
            // added.
            if (comboTargetCtrl == null)
            {
                return;
            }
            comboTargetCtrl.IncreaseCurrentCoinReward(amount.Value);
        }
    }


}
