/*
 * Every frame, sends inputEvent when punch input is positive, performCondition is true and the
 * player is not close to the ground.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class NeutralAirListener : PlayerStateAction
    {
        public FsmEvent inputEvent = null;

        public FsmBool performCondition = null;

        public override void OnUpdate()
        {
            bool inputPerformed = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Punch) > 0;
            // Without a close-to-ground listener the player counts as not close, so only the input
            // and the condition decide.
            bool closeToGround = playerCtrl.CloseToGroundListener == null
                ? false
                : playerCtrl.CloseToGroundListener.CloseToGround;

            if (inputPerformed && performCondition.Value && !closeToGround)
            {
                Fsm.Event(inputEvent);
            }
        }
    }
}
