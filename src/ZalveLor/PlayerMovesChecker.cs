/*
 * Each frame walks the moves array and, for entries that set checkFacingIfHorizontal, tests
 * whether horizontal input points forward or backward relative to the player's facing, or whether
 * another action is pressed or held. The results are kept in local variables for that frame only.
 */
using ZalveLor;

namespace ZalveLor
{
    internal class PlayerMovesChecker : PlayerBehaviour
    {
        private void Update()
        {
            // moves must be non-null; null entries are skipped.
            for (int i = 0; i < this.moves.Length; i++)
            {
                PlayerMoves.PlayerMove.ActionData actionData = this.moves[i];
                if (actionData != null)
                {
                    bool isDirectionMatched = true;
                    bool isActionPressed = false;
                    if (actionData.checkFacingIfHorizontal)
                    {
                        if (actionData.action == "MoveForward" || actionData.action == "MoveBackward")
                        {
                            if (actionData.action == "MoveForward")
                            {
                                // Forward means input toward the facing side: facing right with
                                // MoveHorizontal 0.5 matches, facing left needs a negative value,
                                // and zero input matches neither.
                                isDirectionMatched = (!PlayerCtrl.facingRight && PlayerCtrl.inputCtrl.getInput("MoveHorizontal") < 0f) || (PlayerCtrl.facingRight && PlayerCtrl.inputCtrl.getInput("MoveHorizontal") > 0f);
                            }
                            else if (actionData.action == "MoveBackward")
                            {
                                isDirectionMatched = (PlayerCtrl.facingRight && PlayerCtrl.inputCtrl.getInput("MoveHorizontal") < 0f) || (!PlayerCtrl.facingRight && PlayerCtrl.inputCtrl.getInput("MoveHorizontal") > 0f);
                            }
                        }
                        else if (actionData.checkPress)
                        {
                            // checkPress uses the press edge from getInputDown; otherwise the
                            // action counts while its input stays above zero.
                            isActionPressed = PlayerCtrl.inputCtrl.getInputDown(actionData.action);
                        }
                        else
                        {
                            isActionPressed = PlayerCtrl.inputCtrl.getInput(actionData.action) > 0f;
                        }
                    }
                }
            }
        }

        public PlayerMoves.PlayerMove.ActionData[] moves;
    }
}
