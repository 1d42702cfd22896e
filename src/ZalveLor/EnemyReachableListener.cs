/*
 * Picks the nearest enemy that a named PlayerSensor has detected within a cone ahead of the
 * player. It stores that enemy and a horizontal approach direction, then sends an event telling
 * the FSM whether to approach, dash-approach or report no enemy. The direction aims at the enemy's
 * nearest approach target when it has an ApproachTargetsCtrl, otherwise at the enemy itself.
 */
using System;
using System.Linq;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class EnemyReachableListener : PlayerStateAction
    {
        public FsmString sensorName;
        public FsmInt maxAngle;
        public FsmFloat minDistance;
        public FsmGameObject storeTargetEnemy;
        public FsmVector3 storeDirection;
        public FsmString approachAnimationName;
        public FsmString approachAnimationVariable;
        public FsmString afterApproachAnimationName;
        public FsmString afterApproachAnimationVariable;
        public FsmEvent enemyFoundEvent;
        public FsmEvent runEnemyFoundEvent;
        public FsmEvent enemyNotFoundEvent;

        /// <summary>
        /// Returns null when the entity has no ApproachTargetsCtrl or that controller yields no
        /// targets; otherwise returns the target nearest this player.
        /// </summary>
        private ApproachTargetCtrl GetClosestTarget(PlayerController targetEntity)
        {
            var approachTargetCtrl = targetEntity.GetComponentInChildren<ApproachTargetsCtrl>();
            if (approachTargetCtrl == null)
            {
                return null;
            }
            var allTargets = approachTargetCtrl.GetAllTargets();
            var closestTarget = allTargets.OrderBy(t => Vector3.Distance(playerCtrl.transform.position, t.transform.position)).FirstOrDefault();
            return closestTarget;
        }

        public override void OnEnter()
        {
            // Inactive children are searched too, matched by game object name.
            var sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true).FirstOrDefault(s => s.name == sensorName.Value);
            if (sensor == null)
            {
                Debug.LogErrorFormat(LogTag + "Sensor {0} not found.", sensorName.Value);
                Finish();
                return;
            }
            // Knocked-out players, projectiles, and Environment and Rhino characters are skipped;
            // distance holds the offset vector from this player, not a length.
            var targetDatas = sensor.detectedPlayers.Where(p => p != null)
                .Where(p => !p.knockedOut && p.gameObject.layer != Layers.Projectile && p.character != PlayerController.Character.Environment && p.character != PlayerController.Character.Rhino)
                .Select(p => new
                {
                    distance = p.transform.position - playerCtrl.transform.position,
                    gameObject = p.gameObject,
                    closestTarget = GetClosestTarget(p)
                });
            // maxAngle is the full cone width centered on the facing direction: 90 accepts offsets
            // up to 45 degrees from it.
            var target = targetDatas.Where(p => Vector3.Angle(playerCtrl.facingRight ? Vector3.right : Vector3.left, p.distance) <= maxAngle.Value / 2f)
                .OrderBy(p => p.distance.sqrMagnitude)
                .FirstOrDefault();
            if (target != null)
            {
                storeTargetEnemy.Value = target.gameObject;
                // Vertical component of the offset to the enemy; subtracting it flattens the
                // direction, so an offset of (3, 4, 0) becomes (3, 0, 0) and normalizes to (1, 0,
                // 0).
                var distanceWithoutY = Vector3.Dot(target.distance, Vector3.up) * Vector3.up;
                var distance = target.closestTarget == null ?
                      target.distance : target.closestTarget.transform.position - playerCtrl.transform.position;
                storeDirection.Value = (distance - distanceWithoutY).normalized;
                // Within minDistance, the enemy and direction are stored, but no event is sent and
                // the action does not finish.
                if (Vector3.Distance(playerCtrl.transform.position, target.gameObject.transform.position) > minDistance.Value)
                {
                    approachAnimationVariable.Value = approachAnimationName.Value;
                    afterApproachAnimationVariable.Value = afterApproachAnimationName.Value;
                    Fsm.Event(playerCtrl.DashCtrl.DashActive ? runEnemyFoundEvent : enemyFoundEvent);
                }
            }
            else
            {
                storeDirection.Value = playerCtrl.facingRight ? Vector3.right : Vector3.left;
                Fsm.Event(enemyNotFoundEvent);
            }
        }

        public override void OnDrawActionGizmos()
        {
            if (storeDirection.Value != Vector3.zero)
            {
                Gizmos.DrawRay(playerCtrl.transform.position, storeDirection.Value * 2);
            }
        }
    }
}
