/*
 * Every frame, sets the player's rigidbody velocity from the target velocity combined with a
 * multiplier, then stores the result. Options keep the current vertical speed, add the jump
 * controller's processed horizontal delta, and mirror x by facing.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetAirborneVelocity : PlayerStateAction
    {
        public FsmVector3 targetVelocity;
        public FsmVector3 multiplier;
        public FsmVector3 storeLastVelocity;
        public FsmBool followFacing;
        public FsmBool ignoreY;
        public FsmBool useAirVelocityControl;

        public override void OnUpdate()
        {
            if (playerCtrl != null)
            {
                var finalVelocity = targetVelocity.Value.Mul(multiplier.Value);

                if (ignoreY.Value)
                {
                    finalVelocity.y = playerCtrl.rigidbody.velocity.y;
                }

                if (useAirVelocityControl.Value)
                {
                    finalVelocity.x += playerCtrl.JumpCtrl.processedHorizontalDelta;
                }

                if (followFacing.Value)
                {
                    // This is applied after the air-control delta, so the delta is mirrored too: a
                    // target x of 4 plus a delta of 1 while facing left gives -5.
                    finalVelocity.x *= playerCtrl.facingRight ? 1 : -1;
                }

                playerCtrl.rigidbody.velocity = finalVelocity;
                // Read back from the rigidbody rather than taken from finalVelocity.
                storeLastVelocity.Value = playerCtrl.rigidbody.velocity;
            }
        }
    }
}
