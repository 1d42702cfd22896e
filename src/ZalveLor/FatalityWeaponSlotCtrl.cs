/*
 * Treats the first FatalityWeaponCtrl among this object's children as the player's held weapon. On
 * any non-gain LifeChanged event it drops that weapon: the weapon is unparented and then thrown
 * straight up. No minimum loss is checked.
 */
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class FatalityWeaponSlotCtrl : PlayerBehaviour
    {
        FatalityWeaponCtrl _currentWeapon;

        void OnEnable()
        {
            PlayerCtrl.FsmCtrl.FsmChanged += OnFsmChanged;
            PlayerCtrl.LifeChanged += OnLifeChanged;
        }

        void OnDisable()
        {
            PlayerCtrl.FsmCtrl.FsmChanged -= OnFsmChanged;
            PlayerCtrl.LifeChanged -= OnLifeChanged;
        }

        private void OnFsmChanged(object sender, FsmChangeEventArgs e)
        {
        }

        private void OnLifeChanged(object sender, LifeChangedEventArgs e)
        {
            // Captured before release, because once unparented the weapon no longer shows up among
            // the children.
            var cw = GetCurrentWeapon();
            if (!e.isGain && cw != null)
            {
                ReleaseCurrentWeapon();
                cw.ThrowAway(new Vector3(0, 7, 0));
            }
        }

        public FatalityWeaponCtrl GetCurrentWeapon()
        {
            var w = GetComponentsInChildren<FatalityWeaponCtrl>().FirstOrDefault();
            return w;
        }

        public bool HasAny()
        {
            var w = GetComponentsInChildren<FatalityWeaponCtrl>().FirstOrDefault();
            return w != null;
        }
        
        public void ReleaseCurrentWeapon()
        {
            var w = GetCurrentWeapon();
            if (w == null)
                return;
            
            // Detaching is what ends ownership; GetCurrentWeapon and HasAny stop finding it
            // afterwards.
            w.transform.SetParent(null);
            _currentWeapon = null;
        }
    }
}
