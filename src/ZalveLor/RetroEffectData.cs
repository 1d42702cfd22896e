/*
 * Effect data asset holding settings for three Colorful camera effects (LED, Analog TV and RGB
 * Split), grouped under inspector headers. The field initialisers are the values a new asset
 * starts with.
 */
using Colorful;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// order = 0 sorts this entry ahead of higher-ordered siblings in the create menu.
    /// </summary>
    [CreateAssetMenu(fileName = "RetroEffectData_00", menuName = "ZalveLor/Camera/Effects/Retro Effect Data", order = 0)]
    public class RetroEffectData : EffectDataBase
    {
        [Header("LED")]
        public Led.SizeMode mode = Led.SizeMode.PixelPerfect;
        public int ledScale = 2;
        public float shape = 1.5f;
        public bool automaticRatio = true;
        public float brightness = 1;

        [Header("Analog TV")]
        public bool automaticPhase = true;
        public float noiseIntensity = 0.21f;
        public float scanlinesIntensity = 2.35f;
        public int scanlinesCount = 1970;
        public int scanlinesOffset = 0;
        public float distortion = 0.04f;
        public float cubicDistortion = 0.32f;
        public float tvScale = 0.94f;

        [Header("RGB Split")]
        public float amount = 1.07f;
        public float angle = -0.05f;
    }
}
