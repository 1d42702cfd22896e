/*
 * Shows a particle effect while the Tech input is held. Awake finds the InputController on a
 * parent, gives every particle system under the holder the configured colour gradient, and hides
 * the holder. While this component is enabled it listens to that controller, showing the holder
 * when Tech is pressed and hiding it when Tech is released.
 */
using UnityEngine;

namespace ZalveLor
{
    public class TechModeFXCtrl : BaseBehaviour {
        public Gradient gradient;
        public GameObject particlesHolder;

        private InputController _i;
        private ParticleSystem[] _subPs;

        // Use this for initialization
        void Awake() {
            // Awake runs before OnEnable, so this reference is set before the input handler is
            // attached.
            _i = GetComponentInParent<InputController>();

            _subPs = particlesHolder.GetComponentsInChildren<ParticleSystem>();

            foreach (var subP in _subPs)
            {
                var col = subP.colorOverLifetime;
                col.color = gradient;
            }

            particlesHolder.SetActive(false);
        }

        private void OnEnable()
        {
            _i.Input += OnInput;
        }

        private void OnDisable()
        {
            _i.Input -= OnInput;
        }

        private void OnInput(InputEntry inputentry) {
            // Inputs are told apart by comparing their names with the Tech enum name.
            if (inputentry.inputName != InputManager.InputAction.Tech.ToString()) return;

            if (inputentry.type == InputEntry.Type.Down) {
                //start
                particlesHolder.SetActive(true);
            }
            else if (inputentry.type == InputEntry.Type.Release) {
                particlesHolder.SetActive(false);
            }
        }
    }
}
