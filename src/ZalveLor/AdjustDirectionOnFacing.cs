/*
 * Mirrors a vector's x by a player's facing: it is kept when that player faces right and negated
 * when it faces left. MyFacing uses this player, OtherFacing the PlayerController on targetPlayer.
 * Example: x 2 with a left-facing player becomes -2.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class AdjustDirectionOnFacing : PlayerStateAction
    {
        public enum FacingChoice
        {
            MyFacing,
            OtherFacing
        }

        public FsmVector3 toAdjust;
        public FsmGameObject targetPlayer;
        public FacingChoice facing;
        
        public override void OnEnter()
        {
            var player = facing == FacingChoice.MyFacing ? playerCtrl : targetPlayer.Value.GetComponent<PlayerController>();
            var valueToAdjust = toAdjust.Value;
            valueToAdjust.x *= player.facingRight ? 1 : -1;
            toAdjust.Value = valueToAdjust;
        }
    }
}
