/*
 * When the player lands while the reactions state machine is the current one, adds
 * groundHitVelocityMul to the player's rigidbody as an instant velocity change. The subscription
 * follows the component's enabled state.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveLor
{
    public class GroundHitCtrl : PlayerBehaviour
    {
        public Vector3 groundHitVelocityMul;
        void Reset()
        {
            // Editor default: a world-space push of 2 units per second along X, with no vertical
            // change.
            groundHitVelocityMul = new Vector3(2.0f, 0.0f, 0.0f);
        }
        void OnEnable()
        {
            PlayerCtrl.GroundChecker.Grounded += OnGrounded;
        }

        void OnDisable()
        {
            PlayerCtrl.GroundChecker.Grounded -= OnGrounded;
        }

        void OnGrounded()
        {
            bool isReaction = PlayerCtrl.FsmCtrl.CurrFsm == PlayerCtrl.reactionsFsm;

            if (isReaction)
            {
                PlayerCtrl.rigidbody.AddForce(groundHitVelocityMul, ForceMode.VelocityChange);
            }
        }
    }
}
