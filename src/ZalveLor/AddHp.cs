/*
 * Adds hpIncrease to a target player's life on state entry and posts a "+ N LIFE" message when a
 * ComboMessagesCtrl exists.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace ZalveLor
{
    public class AddHp : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmFloat hpIncrease;
        PlayerController _targetPlayer;
        ComboMessagesCtrl _messages;

        public AddHp()
        {
        }

        public override void Awake()
        {

        }

        public override void OnEnter()
        {
            _messages = GameObject.FindObjectOfType<ComboMessagesCtrl>();

             // The message is posted before the target and life checks, so it appears even when no
             // life is added.
             if (_messages != null)
            {
                _messages.AddMessage("+ " + hpIncrease.Value + " LIFE");
            }
            


            GameObject targetGo = Fsm.GetOwnerDefaultTarget(target);
            if (targetGo == null)
            {
                Debug.LogError(LogTag + "Target is null");
                Finish();
                return;
            }

            _targetPlayer = targetGo.GetComponent<PlayerController>();
            if (_targetPlayer == null)
            {
                Debug.LogError(LogTag + "Target PlayerController is null");
                Finish();
                return;
            }

            // No life is added while life is at or above maxLife; below that, the full hpIncrease
            // is added.
            if (_targetPlayer.life >= _targetPlayer.maxLife)
            {
                this.Finish();
                return;
            }
                
            _targetPlayer.life += hpIncrease.Value;

            Finish();
        }
    }
}
