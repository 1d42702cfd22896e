/*
 * Two AI actions test the AI's current target player and branch the FSM by sending one of two
 * events. One checks whether any hit collider under the target is blocking, and the other checks
 * whether the target is ducking. Both check once on entering and finish, or, when everyFrame is
 * set, keep checking and send an event on every update.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/AI")]
    public class CheckTargetBlock : AIPlayerStateAction
    {
        public FsmEvent blockEvent;
        public FsmEvent noBlockEvent;
        public FsmBool everyFrame;

        public override void Reset()
        {
            blockEvent = null;
            noBlockEvent = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            checkBlock();

            if (!everyFrame.Value)
                Finish();
        }

        public override void OnUpdate()
        {
            checkBlock();
        }

        void checkBlock()
        {
            var playerController = aiTargetCtrl.currTarget.targetPlayer;
            // The target's children are searched again on each check, and a single blocking
            // collider among them is enough to send blockEvent.
            var blocking = playerController.GetComponentsInChildren<HitCollider>().Any(hl => hl.isBlocking);

            if (blocking)
                Fsm.Event(blockEvent);
            else
                Fsm.Event(noBlockEvent);
        }
    }

    [ActionCategory("ZalveLor/AI")]
    public class CheckTargetDuck : AIPlayerStateAction
    {

        public FsmEvent duckEvent;
        public FsmEvent standEvent;
        public FsmBool everyFrame;

        public override void Reset()
        {
            duckEvent = null;
            standEvent = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            checkDuck();

            if (!everyFrame.Value)
                Finish();
        }

        public override void OnUpdate()
        {
            checkDuck();
        }

        void checkDuck()
        {
            // The current target is read at each call, so a change of target between frames is
            // picked up.
            var playerController = aiTargetCtrl.currTarget.targetPlayer;
            if (playerController.ducking)
                Fsm.Event(duckEvent);
            else
                Fsm.Event(standEvent);
        }
    }
}
