/*
 * On entry, turns the target player to face right when facingRight is true and left otherwise.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
    public class SetFacing : PlayerStateAction {
        public FsmOwnerDefault target;
        public FsmBool facingRight;

        private PlayerController _target;

        public override void OnEnter() {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            _target.facingRight = facingRight.Value;
        }

    }
}
