/*
 * Switches the player's FsmCtrl back to its default FSM and optionally sends it afterRecoverEvent,
 * stopping this FSM when stopCurrentFsm is set.
 */
using UnityEngine;

namespace ZalveLor
{
    [HutongGames.PlayMaker.ActionCategory("ZalveLor/Player")]
    public class Recover : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmString afterRecoverEvent;
        public HutongGames.PlayMaker.FsmBool stopCurrentFsm;

        public override void OnEnter()
        {
            var fsmCtrl = playerCtrl.GetComponentInChildren<FsmCtrl>();
            fsmCtrl.CurrFsm = fsmCtrl.DefaultFsm;

            // An empty or unset event name skips both the event and the stop, and the action
            // simply finishes.
            if (!string.IsNullOrEmpty(afterRecoverEvent.Value))
            {
                fsmCtrl.CurrFsm.Fsm.Event(afterRecoverEvent.Value);
                if (stopCurrentFsm.IsNone == false && stopCurrentFsm.Value)
                    Fsm.Stop();
                Finish();
                return;
            }

            Finish();
        }
    }
}
