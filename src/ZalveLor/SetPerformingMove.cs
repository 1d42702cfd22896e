/*
 * Reports a special move and its move state as being performed on entry, then finishes; the report
 * is cleared with null on exit.
 */
using DefaultNamespace;
using HutongGames.PlayMaker;

namespace ZalveLor {
    public class SetPerformingMove : PlayerStateAction {
        public SpecialMovesManager.SpecialMoveType moveID;
        public MoveEventArgs.MoveState moveState;

        public override void OnEnter() {
            playerCtrl.SetPerformingMove(new MoveEventArgs {
                moveName = moveID,
                moveState = moveState
            });
            Finish();
        }

        public override void OnExit() {
            playerCtrl.SetPerformingMove(null);
        }
    }
}
