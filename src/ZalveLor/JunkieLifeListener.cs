/*
 * Sends injectionEvent each time the player's JunkieCtrl raises ReadyForInjection during the
 * state, subscribing on entry and unsubscribing on exit so later raises no longer reach it.
 */
using System;
using ZalveLor.CharacterSpecific;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class JunkieLifeListener : PlayerStateAction
    {
        public FsmEvent injectionEvent;

        private JunkieCtrl _ctrl;

        public override void OnEnter()
        {
            _ctrl = playerCtrl.GetComponent<JunkieCtrl>();
            _ctrl.ReadyForInjection += OnReadyForInjection;
        }

        public override void OnExit()
        {
            _ctrl.ReadyForInjection -= OnReadyForInjection;
        }

        private void OnReadyForInjection(object sender, EventArgs e)
        {
            Fsm.Event(injectionEvent);
        }
    }
}
