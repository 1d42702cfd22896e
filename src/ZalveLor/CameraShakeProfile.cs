/*
 * Asset of camera shake settings: per-axis position and rotation influence, magnitude, roughness,
 * fade-in and fade-out times, a shake type and a duration.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Sheets/Camera Shake Profile", fileName = "CameraShakeProfile")]
    public class CameraShakeProfile : ScriptableObject
    {
        public Vector3 positionInfluence;
        public Vector3 rotationInfluence;
        public float magnitude;
        public float roughness;
        public float fadeIn;
        public float fadeOut;
        public ShakeType shakeType;
        public float shakeDuration;
    }
}
