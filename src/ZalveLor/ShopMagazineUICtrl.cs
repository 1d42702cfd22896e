/*
 * Shows the main player's bullet count: on enable it subscribes to BulletsCountChanged for live
 * updates and writes the current count once after two end-of-frame waits; on disable it
 * unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
    public class ShopMagazineUICtrl : BaseBehaviour
    {
        public TextMeshProUGUI counter;

        private PlayersManager _pm;

        private void OnEnable()
        {
            _pm = FindObjectOfType<PlayersManager>();
            _pm.MainPlayer.BulletsCountChanged += OnBulletsCountChanged;

            StartCoroutine(LateSetBulletsIndicator());
        }

        private void OnDisable()
        {
            _pm.MainPlayer.BulletsCountChanged -= OnBulletsCountChanged;
        }

        private IEnumerator LateSetBulletsIndicator()
        {
            // Until these two waits pass, the counter keeps its previous text unless a change
            // event arrives first.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            counter.text = _pm.MainPlayer.Bullets.ToString();
        }

        private void OnBulletsCountChanged(object sender, BulletsCountChangedEventArgs e)
        {
            counter.text = e.newBulletCount.ToString();
        }
    }
}
