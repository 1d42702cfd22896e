/*
 * Two actions wait until the player's action controller reports a named action ending or starting,
 * then send their event and finish. Each subscribes on entering to the first ActionCtrl found
 * under the player and unsubscribes from the same instance on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/AI")]
    public class WaitActionEnd : PlayerStateAction
    {
        public FsmString actionName;
        public FsmEvent endEvent;

        ActionCtrl actionCtrl;

        public override void Reset()
        {
            actionName = null;
            endEvent = null;
        }

        public override void OnEnter()
        {
            actionCtrl = playerCtrl.GetComponentInChildren<ActionCtrl>();
            actionCtrl.ActionEnd += OnActionEnd;
        }

        public override void OnExit()
        {
            actionCtrl.ActionEnd -= OnActionEnd;
        }

        void OnActionEnd(object sender, ActionEventArgs e)
        {
            // Events for other action names are ignored, so the state keeps waiting through
            // unrelated actions.
            if (e.actionName == actionName.Value)
            {
                Fsm.Event(endEvent);
                Finish();
            }
        }
    }

    [ActionCategory("ZalveLor/AI")]
    public class WaitActionStart : PlayerStateAction
    {
        public FsmString actionName;
        public FsmEvent startEvent;

        ActionCtrl actionCtrl;

        public override void Reset()
        {
            actionName = null;
            startEvent = null;
        }

        public override void OnEnter()
        {
            actionCtrl = playerCtrl.GetComponentInChildren<ActionCtrl>();
            actionCtrl.ActionStart += OnActionStart;
        }

        public override void OnExit()
        {
            actionCtrl.ActionStart -= OnActionStart;
        }

        /// <summary>
        /// Only start events raised after entry are seen, so an action that had already started
        /// before the state began is not detected.
        /// </summary>
        void OnActionStart(object sender, ActionEventArgs e)
        {
            if (e.actionName == actionName.Value)
            {
                Fsm.Event(startEvent);
                Finish();
            }
        }
    }
}
