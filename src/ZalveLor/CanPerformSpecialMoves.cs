/*
 * On entering the state, fires can or cannot depending on the player controller's
 * canPerformSpecialMoves flag.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class CanPerformSpecialMoves : PlayerStateAction {
        public FsmEvent can;
        public FsmEvent cannot;

        public override void OnEnter() {
            Fsm.Event(playerCtrl.canPerformSpecialMoves ? can : cannot);
        }
    }
}
