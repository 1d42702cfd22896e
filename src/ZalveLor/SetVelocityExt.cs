/*
 * On entry, moves the player's rigidbody velocity to targetVelocity in one step, with an option to
 * mirror x to the facing, and leaves ignored axes unchanged.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Rigidbody = UnityEngine.Rigidbody;

namespace ZalveLor {
    public class SetVelocityExt : PlayerStateAction {
        public FsmVector3 targetVelocity;
        public FsmBool followFacing;
        public FsmBool ignoreX;
        public FsmBool ignoreY;
        public FsmBool ignoreZ;

        public override void Reset() {
            targetVelocity = Vector3.zero;
            ignoreX = false;
            ignoreY = false;
            ignoreZ = false;
        }

        public override void OnEnter() {
            var difference = targetVelocity.Value - playerCtrl.rigidbody.velocity;

            if (followFacing.Value) {
                // The target is mirrored, then the current x velocity is taken off it.
                difference.x = targetVelocity.Value.x * (playerCtrl.facingRight ? 1f : -1f) - playerCtrl.rigidbody.velocity.x;
            }
        
            if (ignoreX.Value) difference.x = 0;
            if (ignoreY.Value) difference.y = 0;
            if (ignoreZ.Value) difference.z = 0;

            // VelocityChange adds the difference directly and ignores mass, so each axis that is
            // not ignored lands on the target. Example: target (5, 0, 0), current (2, 3, 0),
            // facing left with followFacing: the difference is (-7, -3, 0) and the new velocity is
            // (-5, 0, 0).
            playerCtrl.rigidbody.AddForce(difference, ForceMode.VelocityChange);
        }
    }
}
