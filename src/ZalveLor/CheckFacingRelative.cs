/*
 * Once on enter, fires sameFacing when both players have the same facingRight value and
 * oppositeFacing otherwise. Example: both facing right gives sameFacing; facing each other or
 * facing away from each other gives oppositeFacing.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class CheckFacingRelative : PlayerStateAction
    {

        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault one;
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault other;
        public FsmEvent sameFacing;
        public FsmEvent oppositeFacing;
        private PlayerController _one;
        private PlayerController _other;

        public override void OnEnter()
        {
            _one = Fsm.GetOwnerDefaultTarget(one).GetComponent<PlayerController>();
            _other = Fsm.GetOwnerDefaultTarget(other).GetComponent<PlayerController>();
            Fsm.Event(_one.facingRight == _other.facingRight ? sameFacing : oppositeFacing);
        }

    }
}
