/*
 * Chooses a dash direction from a named child sensor. Among detected players that are not knocked
 * out, not projectiles and not environment, it keeps those within the facing cone and takes the
 * nearest. It stores that player and aims at it with the vertical part removed. With no target it
 * dashes straight along the facing direction; with no sensor it logs an error and finishes.
 */
using System.Linq;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Movement")]
    public class GetDashDirection : PlayerStateAction
    {
        public FsmString sensorName;
        public FsmFloat maxAngle;
        
        [UIHint(UIHint.Variable)]
        public FsmVector3 direction;

        [UIHint(UIHint.Variable)] 
        public FsmGameObject storeTargetPlayer;

        public override void Reset()
        {
            maxAngle = 90;
            direction = null;
            sensorName = null;
            storeTargetPlayer = null;
        }

        public override void OnEnter()
        {
            // The true argument includes inactive children, and the sensor must match sensorName
            // by exact object name.
            PlayerSensor sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true).FirstOrDefault(s => s.name == sensorName.Value);
            if (sensor == null)
            {
                Debug.LogErrorFormat(LogTag + "Sensor {0} not found.", sensorName.Value);
                Finish();
                return;
            }

            // maxAngle is the full width of the cone, so the default 90 admits targets up to 45
            // degrees from the facing direction. OrderBy is stable, so players at equal distance
            // keep the sensor's order.
            var target = sensor.detectedPlayers
                .Where(p => p != null)
                .Where(p => !p.knockedOut && p.gameObject.layer != Layers.Projectile && p.character != PlayerController.Character.Environment)
                .Select(p => new { distance = p.transform.position - playerCtrl.transform.position, gameObject = p.gameObject })
                .Where(p => Vector3.Angle(playerCtrl.facingRight ? Vector3.right : Vector3.left, p.distance) <= maxAngle.Value / 2f)
                .OrderBy(p => p.distance.sqrMagnitude)
                .FirstOrDefault();

            // When nothing qualifies, storeTargetPlayer is left unchanged.
            if (target != null)
            {
                storeTargetPlayer.Value = target.gameObject;
                // Subtracting the up component flattens the aim: an offset of (3, 4, 0) leaves (3,
                // 0, 0), which normalizes to (1, 0, 0).
                Vector3 projection = Vector3.Dot(target.distance, Vector3.up) * Vector3.up;
                direction.Value = (target.distance - projection).normalized;
            }
            else
                direction.Value = playerCtrl.facingRight ? Vector3.right : Vector3.left;
        }
    }
}
