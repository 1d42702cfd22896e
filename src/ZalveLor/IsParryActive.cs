/*
 * Subscribes to the player's parry controller while the state is active and sends parryEvent on
 * each parry. A missing ParryCtrl is logged with the active state name and the action finishes;
 * exit then skips unsubscribing.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class IsParryActive : PlayerStateAction
    {
        public FsmEvent parryEvent;

        public override void OnEnter()
        {
            if (playerCtrl.ParryCtrl == null)
            {
                Debug.Log(LogTag + "ParryCtrl is null. Requested in state " + Fsm.ActiveStateName);
                Finish();
                return;
            }
            playerCtrl.ParryCtrl.ParryPerformed += OnParryPerformed;
        }

        public override void OnExit()
        {
            if (playerCtrl.ParryCtrl == null)
            {
                return;
            }
            playerCtrl.ParryCtrl.ParryPerformed -= OnParryPerformed;
        }

        private void OnParryPerformed(object sender, ParryCtrl.ParryPerformedArgs e)
        {
            Fsm.Event(parryEvent);
        }
    }
}
