/*
 * Builds a retro screen look from three Colorful image effects, Led, AnalogTV and RGBSplit, on the
 * same camera object. Awake sets the id to "Retro" and adds any of the three components the object
 * lacks. Apply enables or disables all three together. Settings are pushed into the components on
 * enable and every LateUpdate. They come from a RetroEffectData asset when one is assigned or can
 * be fetched from the PostProcessingManager, and otherwise from the inspector fields.
 */
using Colorful;
using UnityEngine;

namespace ZalveLor
{
    public class RetroEffect : GameCameraEffectBase
    {
        #region Fields

        [Header("Data")]
        public RetroEffectData effectData;

        [Header("LED")]
        public Led.SizeMode mode = Led.SizeMode.PixelPerfect;
        public int ledScale = 2;
        public float shape = 1.5f;
        public bool automaticRatio = true;
        public float brightness = 1f;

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

        Led _led;
        AnalogTV _tv;
        RGBSplit _rgb;
        PostProcessingManager _pp;

        #endregion // Fields

        #region MonoBehaviour

        void Awake()
        {
            // This overwrites the inspector id, so any lookup by id must use "Retro" to reach this
            // effect.
            id = "Retro";

            _led = GetComponent<Led>();
            if (null == _led)
            {
                _led = gameObject.AddComponent<Led>();
            }

            _tv = GetComponent<AnalogTV>();
            if (null == _tv)
            {
                _tv = gameObject.AddComponent<AnalogTV>();
            }

            _rgb = GetComponent<RGBSplit>();
            if (null == _rgb)
            {
                _rgb = gameObject.AddComponent<RGBSplit>();
            }
        }

        void OnEnable()
        {
            // The manager is looked up again on each enable. If none is found, settings fall back
            // to the fields unless effectData was assigned directly.
            _pp = FindObjectOfType<PostProcessingManager>();
            if (!_pp)
            {
                Debug.LogError("PostProcessingManager was not available at this time.");
            }

            ApplySettings();
        }

        void LateUpdate()
        {
            // Settings are reapplied every frame, so edits to the data asset or the fields show
            // while playing.
            ApplySettings();
        }

        #endregion // MonoBehaviour

        #region Public

        public override void Apply(bool apply)
        {
            if (null != _led)
            {
                _led.enabled = apply;
            }

            if (null != _tv)
            {
                _tv.enabled = apply;
            }

            if (null != _rgb)
            {
                _rgb.enabled = apply;
            }

            Debug.Log("Retro effect: enable(" + apply + ")");
        }

        #endregion // Public

        #region Private

        void SetDefaultStates()
        {
            _led.enabled = false;
            _tv.enabled = false;
            _rgb.enabled = false;
        }

        void ApplySettings()
        {
            // The data asset is fetched from the manager once and then kept. A null result is
            // fetched again on the next call.
            if (null == effectData && null != _pp)
            {
                effectData = (RetroEffectData)_pp.GetEffectData(id);
            }
        
            if (_led)
            {
                // Each value comes from effectData when it is present and otherwise from the
                // matching field. For example, with no data the Scale is ledScale, 2 by default.
                _led.Mode = effectData ? effectData.mode : mode;
                _led.Scale = effectData ? effectData.ledScale : ledScale;
                _led.Shape = effectData ? effectData.shape : shape;
                _led.AutomaticRatio = effectData ? effectData.automaticRatio : automaticRatio;
                _led.Brightness = effectData ? effectData.brightness : brightness;
            }

            if (_tv)
            {
                _tv.AutomaticPhase = effectData ? effectData.automaticPhase : automaticPhase;
                _tv.NoiseIntensity = effectData ? effectData.noiseIntensity : noiseIntensity;
                _tv.ScanlinesIntensity = effectData ? effectData.scanlinesIntensity : scanlinesIntensity;
                _tv.ScanlinesCount = effectData ? effectData.scanlinesCount : scanlinesCount;
                _tv.ScanlinesOffset = effectData ? effectData.scanlinesOffset : scanlinesOffset;
                _tv.Distortion = effectData ? effectData.distortion : distortion;
                _tv.CubicDistortion = effectData ? effectData.cubicDistortion : cubicDistortion;
                _tv.Scale = effectData ? effectData.tvScale : tvScale;
            }

            if (_rgb)
            {
                _rgb.Amount = effectData ? effectData.amount : amount;
                _rgb.Angle = effectData ? effectData.angle : angle;
            }
        }

        #endregion // Private
    }
}
