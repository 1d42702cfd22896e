/*
 * Raises onWallEvent when a collider tagged Wall starts touching and offWallEvent when one stops.
 * No count of touching walls is kept, so each enter and each exit raises its own event.
 */
using UnityEngine;

namespace ZalveLor
{
    public class WallClimbListener : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmEvent onWallEvent;
        public HutongGames.PlayMaker.FsmEvent offWallEvent;

        public override void Awake()
        {
            // Without these FSM flags the collision overrides below are not called.
            Fsm.HandleCollisionEnter = true;
            Fsm.HandleCollisionStay = true;
            Fsm.HandleCollisionExit = true;
        }

        public override void OnEnter()
        {

        }

        public override void OnUpdate()
        {

        }

        public override void DoCollisionEnter(Collision collisionInfo)
        {
            var other = collisionInfo.collider;
            if (other.CompareTag("Wall"))
            {
                Fsm.Event(onWallEvent);
            }
        }

        public override void DoCollisionStay(Collision collisionInfo)
        {

        }

        public override void DoCollisionExit(Collision collisionInfo)
        {
            var other = collisionInfo.collider;
            if (other.CompareTag("Wall"))
            {
                Fsm.Event(offWallEvent);
            }
        }
    }
}
