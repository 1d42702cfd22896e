/*
 * Shows one player's combo hit count and a bar that drains toward the combo reset. On enable it
 * subscribes to that player's ComboController: each hit shows the text and images, writes the
 * count and restarts the Wiggle animation, and a combo end hides them again. Visibility is tracked
 * through the text's alpha rather than by disabling the component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    public class HitCounterUICtrl : BaseBehaviour
    {
        public int playerIndex;
        public Image counterImageBar;

        private PlayerController _targetPlayer;
        private ComboController _targetPlayerComboController;
        private TextMeshProUGUI _text;
        private Image[] _images;
        private Animator _animator;
        private bool _visible;
        private bool _canShowBar;

        private static readonly int Wiggle = Animator.StringToHash("Wiggle");

        private void Awake()
        {
            // Resolved in Awake; OnEnable depends on this player being found.
            _targetPlayer = Utilities.GetPlayableCharacterByIndex(playerIndex);
            
            _text = GetComponent<TextMeshProUGUI>();
            _images = GetComponentsInChildren<Image>();
            _animator = GetComponent<Animator>();

            // Tinted with the player's colour, then EnableText(false) zeroes only the alpha.
            _text.color = _targetPlayer.colorDefinition;
            EnableText(false);
        }

        private void OnEnable()
        {
            _targetPlayerComboController = _targetPlayer.GetComponentInChildren<ComboController>();
            if (_targetPlayerComboController != null)
            {
                _targetPlayerComboController.ComboHit += OnComboHit;
                _targetPlayerComboController.ComboEnded += OnComboEnded;
                counterImageBar.fillAmount = 0;
            }
            else Debug.LogError(LogTag + "No combo controller");
        }
        
        private void OnDisable()
        {
            if (_targetPlayerComboController != null)
            {
                _targetPlayerComboController.ComboHit -= OnComboHit;
                _targetPlayerComboController.ComboEnded -= OnComboEnded;
            }
        }

        private void Update()
        {
            // Set on the first hit and never cleared here, so the bar keeps updating after a combo
            // ends.
            if (!_canShowBar) return;

            var n = _targetPlayerComboController.timeBeforeReset - _targetPlayerComboController.timeCounter;
            var d = _targetPlayerComboController.timeBeforeReset;
            // Remaining-time fraction: timeBeforeReset 2 and timeCounter 0.5 give 0.75 fill; the
            // clamp keeps overshoot within 0 to 1.
            var k = n / d;
            counterImageBar.fillAmount = Mathf.Clamp(k, 0f, 1f);
        }

        private void OnComboHit(object sender, ComboStepEventArgs e)
        {
            _canShowBar = true;
            if (!TextEnabled())
            {
                EnableText(true);
                _visible = true;
            }
            _text.text = e.hitCounter.ToString();
            // Clearing any unconsumed trigger first makes each hit start one fresh wiggle.
            _animator.ResetTrigger(Wiggle);
            _animator.SetTrigger(Wiggle);
        }

        private void OnComboEnded(object sender, ComboStepEventArgs e)
        {
            EnableText(false);
            _visible = false;
        }

        private void EnableText(bool enable)
        {
            var color = _text.color;
            color.a = enable ? 1f : 0f;
            _text.color = color;
            foreach (var image in _images)
            {
                image.enabled = enable;
            }
        }

        private bool TextEnabled()
        {
            // Exact comparison works because EnableText writes an alpha of exactly 1 or 0.
            return _text.color.a == 1f;
        }

    }
}
