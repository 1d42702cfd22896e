/*
 * From entry onward, polls the target player's dead flag and, as soon as it is set, sends
 * deadEvent and finishes; with no target object it finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class IsDead : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmEvent deadEvent;

        private PlayerController _target;

        public override void OnEnter()
        {
            var o = Fsm.GetOwnerDefaultTarget(target);

            if (o == null)
            {
                Finish();
                return;
            }

            // Resolved once at entry, and later updates reuse it.
            _target = o.GetComponent<PlayerController>();

            CheckIfDead();
        }

        public override void OnUpdate()
        {
            CheckIfDead();
        }

        private void CheckIfDead()
        {
            if (_target.dead)
            {
                Fsm.Event(deadEvent);
                Finish();
            }
        }
    }
}
