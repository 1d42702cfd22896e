/*
 * Holds an enemy's life above a floor and signals when its life is low enough for an injection.
 * Awake turns both inspector fractions into life amounts using the life value at that moment, and
 * it forces preventInjection on. A loss that leaves life at or under the floor has e.loss added
 * back. Any loss that leaves life at or under the injection threshold raises ReadyForInjection,
 * and this is checked after the restore.
 */
using System;
using UnityEngine;

namespace ZalveLor.CharacterSpecific
{
    public class JunkieCtrl : EnemyCtrl
    {
        [Range(0, 1)] public float injectionMinLifePercent;

        [Range(0, 1)] public float minLifePercent;

        public bool preventInjection;

        public string lowLifeFsmEvent;

        #region Events

        public event EventHandler ReadyForInjection;

        #endregion

        #region Fields

        private float _targetPercent;
        private float _minLife;
        #endregion


        #region Behaviour Functions

        private void Awake()
        {
            preventInjection = true;
            // Example: life 200 and injectionMinLifePercent 0.5 give a threshold of 100.
            _targetPercent = PlayerCtrl.life * injectionMinLifePercent;
            _minLife = PlayerCtrl.life * minLifePercent;
        }

        private void OnEnable()
        {
            PlayerCtrl.LifeChanged += OnLifeChanged;
        }

        private void OnDisable()
        {
            PlayerCtrl.LifeChanged -= OnLifeChanged;
        }

        #endregion

        #region Methods

        #region Event Subscribers

        private void OnLifeChanged(object sender, LifeChangedEventArgs e)
        {
            if (!e.isGain && PlayerCtrl.life <= _minLife)
            {
                PlayerCtrl.life += e.loss;
            }

            if (!e.isGain && PlayerCtrl.life <= _targetPercent)
            {
              

                if (ReadyForInjection != null)
                {
                    ReadyForInjection(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #endregion
    }
}
