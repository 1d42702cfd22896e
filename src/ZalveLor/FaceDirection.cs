/*
 * Sets the player's facing from the sign of direction's x, inverted when sameFacing is false; this
 * happens once, or every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class FaceDirection : PlayerStateAction
    {
        public FsmVector3 direction;
        public FsmBool sameFacing;
        public FsmBool everyFrame;

        public override void Reset()
        {
            sameFacing = true;
        }

        public override void OnEnter()
        {
            UpdateFacing();
            if(!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            UpdateFacing();
        }

        void UpdateFacing()
        {
            // An x of zero faces left, or right when inverted.
            playerCtrl.facingRight = direction.Value.x > 0;
            if (!sameFacing.Value)
            {
                playerCtrl.facingRight = !playerCtrl.facingRight;
            }
        }
    }
}
