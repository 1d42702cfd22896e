/*
 * Shake settings asset holding per-axis position and rotation influence, magnitude, roughness,
 * fade times, shake type and duration; it has no create-menu entry.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ShakeProfile : ScriptableObject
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
