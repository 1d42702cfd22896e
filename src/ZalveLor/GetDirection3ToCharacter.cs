/*
 * Points the owner toward the closest character of the chosen type and stores a flat direction on
 * x and z, with the larger part scaled to ±1. The action finishes after one pass or, with
 * everyFrame set, recomputes the direction each update.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

namespace ZalveLor
{
    public class GetDirection3ToCharacter : PlayerStateAction {

        public PlayerController.Character character;
        public FsmVector3 distanceMargin;
        public FsmFloat offset;
        public FsmBool everyFrame;

        [UIHint(UIHint.Variable)]
        public FsmVector3 direction;
        
        /// <summary>
        /// When no such character is found, falls back to the owner's own position, which makes the
        /// direction zero.
        /// </summary>
        private Vector3 TargetPosition
        {
            get
            {
                var targetPlayer = Utilities.GetClosestCharacter(Owner, character);
                if (targetPlayer)
                {
                    return targetPlayer.transform.position;
                }
                return playerCtrl.transform.position;
            }
        }

        public override void Reset()
        {
            direction = null;
            distanceMargin = Vector3.zero;
            offset = 0f;
        }

        public override void OnEnter()
        {
            direction.Value = GetDirection();

            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            direction.Value = GetDirection();
        }

        Vector3 GetDirection()
        {
            var target = TargetPosition;
            var player = playerCtrl.transform.position;

            var distanceFromPlayer = target - player;
            
            // Parts inside the margin become zero; the z distance is gated by the margin's y
            // value.
            var x = Mathf.Abs(distanceFromPlayer.x) > distanceMargin.Value.x ? distanceFromPlayer.x : 0f;
            var z = Mathf.Abs(distanceFromPlayer.z) > distanceMargin.Value.y ? distanceFromPlayer.z : 0f;

            var xAbs = Mathf.Abs(x);
            var zAbs = Mathf.Abs(z);
            
            // E.g. a distance of (2, 0, 6) gives mult 1/6 and a result of (0.33, 0, 1); if both
            // parts are zero, 1/0 gives infinity, mult becomes 1 and the result is zero.
            float mult = xAbs > zAbs ? (1/xAbs) : (1/zAbs);
            mult = float.IsInfinity(mult) ? 1 : mult;

            var position =  mult * new Vector3(x, 0, z);

            return position;
        }
    }
}
