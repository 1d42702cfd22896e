/*
 * Watches for a Jump press while in the state. In buffer mode it sets the player's
 * DidWallJumpEarly flag, which WallJumpWasPressed reads and clears; otherwise it raises
 * ifNotBuffer.
 */
namespace ZalveLor
{
    public class WallJumpInputListener : PlayerStateAction
    {
        protected BaseInputController inputCtrl;
        public HutongGames.PlayMaker.FsmBool useAsBuffer;
        public HutongGames.PlayMaker.FsmEvent ifNotBuffer;

        public override void OnEnter()
        {
            // The controller is looked up on every entry, so OnUpdate relies on the player having
            // an InputController child.
            inputCtrl = playerCtrl.GetComponentInChildren<InputController>();
        }

        public override void OnUpdate()
        {
            if (inputCtrl.getInputDown(InputManager.InputAction.Jump))
            {
                if (useAsBuffer.Value)
                {
                    playerCtrl.DidWallJumpEarly = true;
                }
                else
                {
                    Fsm.Event(ifNotBuffer);
                }
            }
        }
    }
}
