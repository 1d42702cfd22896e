/*
 * On entering, stores the last entry of the owner's facingHistory; Last throws if that history is
 * empty.
 */
using UnityEngine;
using System.Linq;

namespace ZalveLor
{
    public class GetLastFacing : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmBool storeFacing;

        public override void OnEnter()
        {
            this.storeFacing.Value = this.playerCtrl.facingHistory.Last();
        }
    }
}
