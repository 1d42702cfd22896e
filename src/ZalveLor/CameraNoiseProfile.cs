/*
 * Asset holding per-axis frequency and amplitude vectors plus a frequency gain for handheld camera
 * noise.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Camera/Camera Noise Profile", fileName = "NewCameraNoiseProfile")]
    public class CameraNoiseProfile : ScriptableObject
    {
        public Vector3 noiseFrequency;
        public Vector3 noiseAmplitude;
        public float frequencyGain;
    }
}
