/*
 * Every frame, sends an event when the player holds horizontal input toward the facing side,
 * presses punch, has the condition flag set and is not close to the ground.
 */
using HutongGames.PlayMaker;

namespace ZalveLor {
    public class ForwardAirListener : PlayerStateAction {

        public FsmEvent inputEvent;

        public FsmBool performCondition;

        public override void OnUpdate() {
            var moveInput = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
            InputFacingCompareResult t;
            Utilities.FacingAndInputCoincide(playerCtrl, moveInput, out t);

            var punchInput = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Punch) > 0;
            // With no close-to-ground listener, the player counts as airborne.
            var isCloseToGround = playerCtrl.CloseToGroundListener == null ? false : playerCtrl.CloseToGroundListener.CloseToGround;
            if (t == InputFacingCompareResult.Forward && punchInput && performCondition.Value && !isCloseToGround) {
                Fsm.Event(inputEvent);
            }
        }
    }
}
