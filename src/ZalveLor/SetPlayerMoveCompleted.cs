/*
 * Reports moveId as completed to the player's MovesBuffer, at once or after a coroutine waits
 * delay seconds. If there is no buffer, nothing is reported.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetPlayerMoveCompleted:PlayerStateAction
    {
        public FsmFloat delay;
        public FsmString moveId;
        
        public override void OnEnter()
        {
            // Delays under 0.001 seconds count as none, so the report happens in the same call.
            if (delay.Value < 0.001f)
            {
                SetCompleted();
                return;
            }
            
            StartCoroutine(WaitDelay());
        }

        private IEnumerator WaitDelay()
        {
            yield return new WaitForSeconds(delay.Value);
            SetCompleted();
        }

        private void SetCompleted()
        {
            if (playerCtrl.MovesBuffer != null)
            {
                playerCtrl.MovesBuffer.OnMoveCompleted(moveId.Value);
            }
        }
    }
}
