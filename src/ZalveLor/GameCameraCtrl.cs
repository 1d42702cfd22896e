/*
 * Turns this camera's GameCameraEffectBase components on or off to match the
 * PostProcessingManager's active effect ids. Awake caches the manager and the effect components.
 * Each enable restarts a coroutine that waits effectApplyDelay, then applies the effects one at a
 * time with that delay between them. ApplyEffect can also be called directly to switch a single
 * effect by id.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Random = UnityEngine.Random;

namespace ZalveLor
{
    [RequireComponent(typeof (Camera))]
    public class GameCameraCtrl : BaseBehaviour
    {
        #region Fields

        GameCameraEffectBase[] _effects;
        PostProcessingManager _ppm;
        Coroutine _effectsApplier;

        #endregion // Fields

        #region MonoBehaviour

        void Awake()
        {
            _ppm = FindObjectOfType<PostProcessingManager>();

            if (null == _effects)
            {
                _effects = GetComponents <GameCameraEffectBase>();
            }
        }

        void OnEnable()
        {
            // Stopping a running applier first keeps two coroutines from switching the same
            // effects.
            if (null != _effectsApplier)
            {
                StopCoroutine(_effectsApplier);
                _effectsApplier = null;
            }            

            _effectsApplier = StartCoroutine(DoApplyEffects());
        }

        IEnumerator DoApplyEffects()
        {
            // Without a PostProcessingManager nothing is applied, and the effects keep their
            // current state.
            if (_ppm)
            {
                yield return new WaitForSeconds(_ppm.effectApplyDelay);

                foreach (var fx in _effects)
                {

                    bool apply = _ppm.ActiveCameraEffects.Contains(fx.id);

                    Debug.Log("Applying effect on enable [" + fx.id + "] - " + apply + " - on camera [" + gameObject.name + "]");

                    ApplyEffect(fx.id, apply);

                    yield return new WaitForSeconds(_ppm.effectApplyDelay);
                }
            }
        }

        #endregion // MonoBehaviour

        #region Public

        public void ApplyEffect(string id, bool apply)
        {
            if (null == _effects)
            {
                _effects = GetComponents<GameCameraEffectBase>();
            }

            if (_effects.Length == 0)
            {
                Debug.LogError("No camera effects available on camera [" + gameObject.name + "]");
                return;
            }

            // If ids repeat, only the first matching component is switched.
            var effect = _effects.FirstOrDefault(e => e.id == id);
            if (null == effect)
            {
                Debug.LogError("Effect [" + id + "] not found on camera [" + gameObject.name + "]");
                return;
            }

            effect.Apply(apply);
        }

        #endregion // Public
    }    
}
