/*
 * Listens to the player's LifeChanged event only while enabled and ignores any change whose loss
 * is zero or less; duration, intensity and delay are inspector-set floats.
 */
using UnityEngine;

namespace ZalveLor
{
    public class AutoSkeletonShakeCtrl : PlayerBehaviour
    {
        public float duration;
        public float intensity;
        public float delay;

        private void OnEnable()
        {
            PlayerCtrl.LifeChanged += OnLifeChanged;
        }

        private void OnDisable()
        {
            PlayerCtrl.LifeChanged -= OnLifeChanged;
        }

        private void OnLifeChanged(object sender, LifeChangedEventArgs e)
        {
            if (e.loss <= 0) return;
        }
    }
}
