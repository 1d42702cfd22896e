// Stand-in for EZCameraShake.CameraShakeInstance (EZ Camera Shake): one shake's settings and its fade in/out timing; moves no camera.
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;

        private readonly float _fadeInDuration;
        private readonly float _fadeOutDuration;
        private float _fade;
        private bool _fadingOut;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            _fadeInDuration = fadeInTime;
            _fadeOutDuration = fadeOutTime;
        }

        // 0..1: how far the shake is faded in.
        public float NormalizedFadeTime
        {
            get { return _fade; }
        }

        // Advances the fade; a one-shot fades in, then straight out. True once fully faded out.
        internal bool Tick(float deltaTime)
        {
            if (!_fadingOut)
            {
                _fade = _fadeInDuration > 0f ? _fade + deltaTime / _fadeInDuration : 1f;
                if (_fade >= 1f)
                {
                    _fade = 1f;
                    _fadingOut = true;
                }
                return false;
            }

            _fade = _fadeOutDuration > 0f ? _fade - deltaTime / _fadeOutDuration : 0f;
            if (_fade <= 0f)
            {
                _fade = 0f;
                return true;
            }
            return false;
        }
    }
}
