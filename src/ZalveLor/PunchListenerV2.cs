/*
 * Each frame, sends punchEvent when punch is pressed down and the player is not inside a prompt
 * trigger.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class PunchListenerV2 : PlayerStateAction
    {
        public FsmEvent punchEvent;

        public override void OnUpdate()
        {
            var input = playerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Punch);
            if (input && !playerCtrl.insidePromptTrigger)
            {
                Fsm.Event(punchEvent);
            }
        }
    }
}
