/*
 * While the state is active, listens for the player's jump and copies its force into jumpForce.
 * When jumpEvent is set, the action then finishes, sending the event unless denyIfFatalityWeapon
 * is set and a fatality weapon is held.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class JumpListener : PlayerStateAction
    {
        public FsmVector3 jumpForce;

        public FsmEvent jumpEvent;
        public FsmBool  denyIfFatalityWeapon;

        public override void OnEnter()
        {
            playerCtrl.JumpCtrl.Jumped += OnJumped;
        }

        public override void OnExit()
        {
            playerCtrl.JumpCtrl.Jumped -= OnJumped;
        }

        private void OnJumped(object sender, JumpCtrl.JumpEventArgs e)
        {
            // Written before the deny check, so jumpForce is updated even when the jump is
            // refused.
            jumpForce.Value = e.force;

            if (jumpEvent != null)
            {
                if (denyIfFatalityWeapon.Value &&
                    playerCtrl.FatalityWeaponSlot.HasAny())
                {
                    Finish(); // don't jump
                    return;
                }

                Fsm.Event(jumpEvent);
                Finish();
            }
        }
    }
}
