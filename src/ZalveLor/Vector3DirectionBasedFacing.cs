/*
 * Sets the player's facing from the sign of targetDirection.x, then finishes. It faces right when
 * x is positive and left otherwise, including zero, and the result is flipped when oppositeFacing
 * is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class Vector3DirectionBasedFacing : PlayerStateAction
    {
        public FsmVector3 targetDirection;
        public FsmBool oppositeFacing;

        public override void OnEnter()
        {
            Vector3 dir = targetDirection.Value;

            playerCtrl.facingRight = dir.x > 0;
            if (oppositeFacing.Value) { playerCtrl.facingRight = !playerCtrl.facingRight; }

            Finish();
        }

    }
}
