/*
 * Keeps a TextMeshPro counter in step with the main player's bullet count. On enable it subscribes
 * to the player's BulletsCountChanged event and writes the current count after two end-of-frame
 * waits. Each later change rewrites the text and fires a Bounce animator trigger when the count
 * went up.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
    public class MagazineUICtrl : BaseBehaviour
    {
        public TextMeshProUGUI counter;
        public WeaponsManager.WeaponType targetWeapon;

        private PlayersManager _pm;
        private WeaponCtrl _currentWeapon;
        private Animator _animator;

        private void OnEnable()
        {
            _pm = FindObjectOfType<PlayersManager>();
            _animator = GetComponent<Animator>();

            _pm.MainPlayer.BulletsCountChanged += OnBulletsCountChanged;

            StartCoroutine(LateSetBulletsIndicator());
        }

        private void OnDisable()
        {
            _pm.MainPlayer.BulletsCountChanged -= OnBulletsCountChanged;
        }

        private IEnumerator LateSetBulletsIndicator()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            counter.text = _pm.MainPlayer.Bullets.ToString();
        }

        private void OnBulletsCountChanged(object sender, BulletsCountChangedEventArgs e)
        {
            counter.text = e.newBulletCount.ToString();

            // The Animator is optional; without one only the text changes.
            if (_animator != null && e.IsGain())
            {
                _animator.SetTrigger("Bounce");
            }
        }
    }
}
