/*
 * On entry, picks the nearest player of the chosen character. Each frame it then compares the
 * distance to that player with minDistance. Moving into range matches the owner's horizontal
 * velocity to the target's once, and the stored increase switches between the far and close
 * values.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class ChasePlayer : PlayerStateAction
    {
        public FsmFloat minDistance;
        public FsmFloat farVelocityIncrease;
        public FsmFloat closeVelocityIncrease;
        public PlayerController.Character targetCharacter;

        private PlayerController _target;

        private float _currentIncrease;
        private bool _velocityReset;

        public override void OnEnter()
        {
            _currentIncrease = farVelocityIncrease.Value;

            // Several players may share this character; the nearest match is taken.
            _target = UnityEngine.Object.FindObjectsOfType<PlayerController>()
                .Where(p => p.character == targetCharacter)
                .OrderBy(p =>
                    Vector3.Distance(playerCtrl.transform.position, p.transform.position)
                ).FirstOrDefault();

            if (_target == null)
            {
                Debug.Log($"{LogTag}No suitable character found to chase.");
                Finish();
            }
        }

        public override void OnUpdate()
        {
            float distance = Vector3.Distance(playerCtrl.transform.position, _target.transform.position);
            
            if (distance > minDistance.Value)
            {
                _velocityReset = false;
                _currentIncrease = farVelocityIncrease.Value;
            }
            else
            {
                // The flag makes the velocity copy happen once per entry into range. With
                // minDistance 2, the distances 3, 1.5, 1.5, 2.5, 1.0 copy the velocity at the
                // first 1.5 and again at 1.0.
                if (!_velocityReset)
                {
                    _velocityReset = true;
                    AdequateVelocity();
                }

                _currentIncrease = closeVelocityIncrease.Value;
            }
        }

        private void AdequateVelocity()
        {
            // X comes from the target, Y keeps the owner's own vertical motion, and Z is zeroed.
            Vector3 newVelocity = _target.rigidbody.velocity;
            newVelocity.y = playerCtrl.rigidbody.velocity.y;
            newVelocity.z = 0;

            playerCtrl.rigidbody.velocity = newVelocity;
        }
    }
}
