/*
 * On entering, stores the wall last hit as recorded by the first WallHitCtrl on the owner or its
 * children, or null when there is none, then finishes.
 */
using UnityEngine;

namespace ZalveLor
{
    public class GetLastHitWall : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmGameObject savedInstance;

        public override void OnEnter()
        {
            WallHitCtrl wallCtrl = playerCtrl.GetComponentInChildren<WallHitCtrl>();
            savedInstance.Value = wallCtrl == null ? null : wallCtrl.LastHitWall;
            Finish();
        }
    }
}
