/*
 * On entering, stores the life of the target's PlayerController into storeHp and finishes; the
 * target defaults to the owner. A missing object or component is logged with the action's tag and
 * leaves storeHp unchanged.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class GetHP : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmFloat storeHp;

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

            storeHp.Value = _targetPlayer.life;

            Finish();
        }
    }
}
