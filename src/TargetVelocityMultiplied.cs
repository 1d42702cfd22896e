/*
 * Each frame, pushes the rigidbody toward targetVelocity scaled by multiplier by adding the
 * difference as an instant velocity change.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class TargetVelocityMultiplied : PlayerStateAction
{
    public FsmVector3 targetVelocity;
    public FsmVector3 multiplier;
    public FsmBool ignoreY;

    public override void Reset()
    {
        targetVelocity = Vector3.zero;
        multiplier = Vector3.one;
        ignoreY = false;
    }

    public override void OnUpdate()
    {
        if (playerCtrl != null)
        {
            var adjustedVelocity = targetVelocity.Value.Mul(multiplier.Value);
            // VelocityChange ignores mass, so adding target minus current lands on the target.
            // Example: target (5,0,0) and current (2,-3,0) give (3,3,0); with ignoreY the change
            // is (3,0,0) and the result is (5,-3,0).
            var correctedForce = adjustedVelocity - playerCtrl.rigidbody.velocity;


            if (ignoreY.Value)
            {
                correctedForce.y = 0;
            }

            playerCtrl.rigidbody.AddForce(correctedForce, ForceMode.VelocityChange);
        }
    }
}
