/*
 * Sets preventDeathSendEvent on the target's PlayerController while the state is active and clears
 * it on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class PreventDeathSendEvent : PlayerStateAction
    {
        public FsmOwnerDefault target;

        private PlayerController _targetPlayer;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(target);
            _targetPlayer = go.GetComponent<PlayerController>();
            if(_targetPlayer == null)
            {
                Debug.LogError(LogTag + "_targetPlayer is null");
                Finish();
                return;
            }

            _targetPlayer.preventDeathSendEvent = true;
        }

        public override void OnExit()
        {
            // Null when entry found no controller, so there is nothing to clear.
            if (_targetPlayer == null) return;
            _targetPlayer.preventDeathSendEvent = false;
        }
    }
}
