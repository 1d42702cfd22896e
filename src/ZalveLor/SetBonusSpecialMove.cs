/*
 * On entry, passes the chosen move and the extra moves to the player's special-moves controller as
 * its current bonus special move. The action does not finish itself.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetBonusSpecialMove : PlayerStateAction
    {
        public SpecialMovesManager.SpecialMoveType targetMove;

        public SpecialMovesManager.SpecialMoveType[] additionalMoves;

        public override void OnEnter()
        {
            playerCtrl.SpecialMovesCtrl.SetCurrentBonusSpecialMove(targetMove, additionalMoves);
        }
    }
}
