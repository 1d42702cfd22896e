/*
 * On entering, stores the newest entry of either the moving-velocity history or the plain velocity
 * history, chosen by movingHistory. Last throws on an empty history, and the action does not call
 * Finish.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class GetLastVelocity : PlayerStateAction
    {
        public FsmBool movingHistory;
        public FsmVector3 storeVector3;

        public override void OnEnter()
        {
            var velocityList = (movingHistory.Value) ? playerCtrl.MovingVelocityHistory : playerCtrl.velocityHistory;
            this.storeVector3.Value = velocityList.Last();
        }
    }
}
