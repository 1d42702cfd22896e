/*
 * Turns the player right when the sign value is zero or positive and left when it is negative,
 * then finishes. For example, -0.5 faces left and 0 faces right.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetFacingBasedOnSign : PlayerStateAction
    {
        public FsmFloat targetSign;

        public override void Reset()
        {
            // UseVariable makes the field expect an FSM variable in the editor, so an unset one
            // shows as None and is reported in OnEnter.
            targetSign = new FsmFloat() { UseVariable = true };
        }

        public override void OnEnter()
        {
            if (targetSign.IsNone)
            {
                Debug.LogError("targetSign cannot be null");
                Finish();
            }

            playerCtrl.facingRight = targetSign.Value >= 0;

            Finish();
        }
    }
}
