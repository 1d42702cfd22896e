/*
 * Each update adds the jump controller's horizontal delta, signed by facing, to targetVelocity.x
 * and writes it back. A delta of 0.5 facing left lowers x by 0.5 each frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class ModulateAirVelocity : PlayerStateAction
    {
        public FsmVector3 targetVelocity; // in/out

        public override void OnUpdate()
        {
            Vector3 target = targetVelocity.Value;
            target.x += playerCtrl.JumpCtrl.processedHorizontalDelta * (playerCtrl.facingRight ? 1 : -1);
            targetVelocity.Value = target;
        }
    }
}
