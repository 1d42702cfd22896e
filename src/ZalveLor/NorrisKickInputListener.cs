/*
 * On each update, a punch pressed in that frame while vertical input is above 0 sends inputEvent.
 * The action does not finish, so each new press can send the event again.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class NorrisKickInputListener : PlayerStateAction
    {
        public FsmEvent inputEvent;

        public override void OnUpdate()
        {
            bool punch = playerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Punch);
            bool vertical = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveVertical) > 0;
            
            if (punch && vertical)
            {
                Fsm.Event(inputEvent);
            }
        }
    }
}
