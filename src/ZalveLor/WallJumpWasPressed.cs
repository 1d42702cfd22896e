/*
 * Branches on the buffered early-jump flag on entry and clears the flag on exit, so each buffered
 * press is used once.
 */
namespace ZalveLor
{
    public class WallJumpWasPressed : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmEvent ifPressed;
        public HutongGames.PlayMaker.FsmEvent ifNot;

        public override void OnEnter()
        {
            Fsm.Event(playerCtrl.DidWallJumpEarly ? ifPressed : ifNot);
        }

        public override void OnExit()
        {
            playerCtrl.DidWallJumpEarly = false;
        }
    }
}
