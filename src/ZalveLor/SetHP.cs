/*
 * Overwrites the life of the target's PlayerController with the new value, then finishes. If the
 * target GameObject or its controller is missing, the action logs it with the log tag and finishes
 * without changing anything.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{ 
    public class SetHP : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmFloat newHp;

        private PlayerController _targetPlayer;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(target);
            if (go == null)
            {
                Debug.LogError(LogTag + "Target is null");
                Finish();
                return;
            }

            _targetPlayer = go.GetComponent<PlayerController>();
            if (_targetPlayer == null)
            {
                Debug.LogError(LogTag + "Target PlayerController is null");
                Finish();
                return;
            }

            // Assigned directly; this code applies no clamping.
            _targetPlayer.life = newHp.Value;
            Finish();
        }
    }
}
