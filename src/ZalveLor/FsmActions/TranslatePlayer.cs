/*
 * Shifts the player's transform by amount on entry, with x mirrored when facing left, and finishes
 * at once. Example: amount (1,0,0) facing left moves the player by -1 on x.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor.FsmActions {
    [ActionCategory("ZalveLor/PlayerCtrl")]
    public class TranslatePlayer : PlayerStateAction
    {
        public FsmVector3 amount;

        public override void OnEnter()
        {
            Vector3 amm = amount.Value;

            if(!playerCtrl.facingRight)
            {
                amm.x = -amm.x;
            }

            // Moves the transform directly rather than through the rigidbody.
            playerCtrl.transform.position += amm;

            Finish();
        }
    }
}
