/*
 * Shows one animated message as soon as it is enabled and then destroys it. Show sets the
 * animator's "Show" flag and starts a coroutine. After hideDelay seconds the coroutine clears the
 * flag and schedules this object's destruction one second later.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
    public class ComboMessageCtrl : BaseBehaviour
    {
        public float hideDelay;
        
        private static readonly int ShowParam = Animator.StringToHash("Show");
        private Animator _animator;
        private TextMeshProUGUI _text;

        private void Reset()
        {
            // The editor calls Reset when the component is added or reset, so new instances wait 3
            // seconds before hiding.
            hideDelay = 3f;
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _text = GetComponentInChildren<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            Show();
        }

        public void Show()
        {
            _animator.SetBool(ShowParam, true);
            StartCoroutine(WaitForHide());
        }

        private IEnumerator WaitForHide()
        {
            yield return new WaitForSeconds(hideDelay);
            Hide();
        }

        public void Hide()
        {
            _animator.SetBool(ShowParam, false);
            Destroy(gameObject, 1f);
        }

        public void SetText(string text)
        {
            _text.text = text;
        }
    }
}
