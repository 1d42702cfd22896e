/*
 * Relays the start and end of one named action on the player's action controller as events in this
 * FSM. It subscribes on entering and sends startEvent on every matching start. It finishes on the
 * matching end, and exit unsubscribes from the same controller.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/AI")]
    public class SyncAction : PlayerStateAction
    {

        public FsmString actionName;
        public FsmEvent startEvent;
        public FsmEvent endEvent;

        ActionCtrl actionCtrl;

        public override void Reset()
        {
            actionName = null;
            startEvent = null;
            endEvent = null;
        }

        public override void OnEnter()
        {
            // The controller is found under the player and kept so that OnExit detaches from the
            // same instance.
            actionCtrl = playerCtrl.GetComponentInChildren<ActionCtrl>();
            actionCtrl.ActionStart += onActionStart;
            actionCtrl.ActionEnd += onActionEnd;
        }

        public override void OnExit()
        {
            actionCtrl.ActionStart -= onActionStart;
            actionCtrl.ActionEnd -= onActionEnd;
        }

        void onActionStart(object sender, ActionEventArgs e)
        {
            // Names are compared exactly, and starts of other actions are ignored.
            if (e.actionName == actionName.Value)
                Fsm.Event(startEvent);

        }

        /// <summary>
        /// Finish runs only when the named action ends, after endEvent is sent.
        /// </summary>
        void onActionEnd(object sender, ActionEventArgs e)
        {
            if (e.actionName == actionName.Value)
            {
                Fsm.Event(endEvent);

                Finish();
            }
        }
    }
}
