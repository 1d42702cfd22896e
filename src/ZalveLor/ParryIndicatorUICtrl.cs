/*
 * Shows indicatorReference while the player's EvasionTargetController reports it can be evaded,
 * and hides it when that stops. Awake finds the controller among the children of the player's
 * GameObject. The handlers are attached only while this component is enabled, so changes made
 * while it is disabled are missed and the indicator keeps its last state.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ParryIndicatorUICtrl : PlayerBehaviour
    {
        #region references

        public GameObject indicatorReference;

        #endregion

        #region Fields

        private EvasionTargetController _ctrl;

        #endregion

        #region Behaviour Functions

        private void Awake()
        {
            _ctrl = PlayerCtrl.gameObject.GetRequiredComponentInChildren<EvasionTargetController>();
        }

        private void OnEnable()
        {
            _ctrl.BecameEvadable += OnBecameEvadable;
            _ctrl.BecameNotEvadable += OnBecameNotEvadable;
        }

        private void OnDisable()
        {
            _ctrl.BecameEvadable -= OnBecameEvadable;
            _ctrl.BecameNotEvadable -= OnBecameNotEvadable;
        }

        #endregion

        #region Methods

        #region event subscribers

        private void OnBecameEvadable(object sender, System.EventArgs e)
        {
            indicatorReference.SetActive(true);
        }

        private void OnBecameNotEvadable(object sender, System.EventArgs e)
        {
            indicatorReference.SetActive(false);
        }

        #endregion

        #endregion
    }
}
