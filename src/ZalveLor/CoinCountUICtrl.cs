/*
 * Shows the main player's coin total in a text field. The text updates on every coin event, and
 * the Animator, if there is one, bounces on gains.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class CoinCountUICtrl : BaseBehaviour
    {
        public TMPro.TextMeshProUGUI _counter;

        PlayersManager _pm;
        Animator _animator;
        
        void OnEnable()
        {
            _pm = FindObjectOfType<PlayersManager>();
            _animator = GetComponent<Animator>();
            _pm.MainPlayer.CoinCollected += OnCoinCollected;
            StartCoroutine(LateSetCoinsIndicator());
        }

        void OnDisable()
        {
            _pm.MainPlayer.CoinCollected -= OnCoinCollected;
        }

        IEnumerator LateSetCoinsIndicator()
        {
            // Waits for the end of this frame and then the next one before the first read, so the
            // count shown is the value after other startup code has run.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _counter.text = _pm.MainPlayer.Coins.ToString();
        }
        private void OnCoinCollected(object sender, CoinCollectedEventArgs e)
        {
            _counter.text = _pm.MainPlayer.Coins.ToString();
            // The text is refreshed for losses too; only gains trigger the bounce.
            if (_animator != null && e.IsGain())
            {
                _animator.SetTrigger("Bounce");
            }
        }
    }
}
