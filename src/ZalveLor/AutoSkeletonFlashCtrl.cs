/*
 * Flashes the parent player's skeleton whenever it loses a positive amount of life, using the
 * inspector's blink count, fill shader and colour plus a Delay set from code. The player is cached
 * in Awake, and the handler is attached only while this component is enabled.
 */
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(FsmCtrl))]
    public class AutoSkeletonFlashCtrl : BaseBehaviour
    {
        public int blinks;
        public Shader fillShader;
        public float Delay { get; set; }

        public Color flashColor = Color.red;

        private PlayerController _player;

        private void Awake()
        {
            _player = GetComponentInParent<PlayerController>();
        }

        private void OnEnable()
        {
            _player.LifeChanged += OnLifeChanged;
        }

        private void OnDisable()
        {
            _player.LifeChanged -= OnLifeChanged;
        }

        private void OnLifeChanged(object sender, LifeChangedEventArgs e)
        {
            if (e.isGain) return;
            if (e.loss <= 0) return;
            
            _player.AnimationCtrl.FlashSkeleton(blinks, fillShader, flashColor, Delay);
        }
    }
}
