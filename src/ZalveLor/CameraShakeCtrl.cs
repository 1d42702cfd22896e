/*
 * Shakes the camera through the EZCameraShake singleton in response to the player's events:
 * ComboHit uses the hit settings and HitCtrl.Hit uses the damage settings. Each shake first stops
 * all running shakes, so a new shake replaces any running one. Handlers are attached in OnEnable
 * and detached in OnDisable.
 */
using EZCameraShake;
using UnityEngine;


namespace ZalveLor
{
    public class CameraShakeCtrl : PlayerBehaviour, NewZalveLor.Scripts.Utilities.IRefreshable
    {
        
        [Header("Hit Settings")]
        public bool enableShakeOnHit;
        public float hitMagnitude;
        public float hitRoughness;
        public float hitFadeInTime;
        public float hitFadeOutTime;
        public Vector3 hitPositionInfluence;
        public Vector3 hitRotationInfluence;

        [Header("Damage Settings")]
        public bool enableShakeOnDamage;
        public float damageMagnitude;
        public float damageRoughness;
        public float damageFadeInTime;
        public float damageFadeOutTime;
        public Vector3 damagePositionInfluence;
        public Vector3 damageRotationInfluence;

        void OnEnable()
        {
            PlayerCtrl.HitCtrl.Hit += OnHit;
            PlayerCtrl.ComboCtrl.ComboHit += OnComboHit;

        }

        void OnDisable()
        {
            PlayerCtrl.HitCtrl.Hit -= OnHit;
            PlayerCtrl.ComboCtrl.ComboHit -= OnComboHit;
        }


        /// <summary>
        /// Adds the handlers as OnEnable does; a C# event holds one entry per +=, and OnDisable
        /// removes just one of each.
        /// </summary>
        public void Refresh()
        {
            PlayerCtrl.HitCtrl.Hit += OnHit;
            PlayerCtrl.ComboCtrl.ComboHit += OnComboHit;
        }

        private void OnComboHit(object sender, ComboStepEventArgs e)
        {
            if (!enableShakeOnHit)
                return;

            CameraShaker.Instance.StopAllShakes();
            CameraShaker.Instance.ShakeOnce(hitMagnitude, hitRoughness, hitFadeInTime, hitFadeOutTime, hitPositionInfluence, hitRotationInfluence);
        }

        private void OnHit(object sender, HitEventArgs e)
        {
            if (!enableShakeOnDamage)
                return;

            CameraShaker.Instance.StopAllShakes();
            CameraShaker.Instance.ShakeOnce(damageMagnitude, damageRoughness, damageFadeInTime, damageFadeOutTime, damagePositionInfluence, damageRotationInfluence);
        }
    }
}
