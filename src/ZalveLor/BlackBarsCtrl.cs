/*
 * Wraps a child Animator that plays the Appear and Disappear triggers for the black bars. The
 * first instance to wake claims the static instance, and later ones keep no animator.
 */
using UnityEngine;

namespace ZalveLor
{
    public class BlackBarsCtrl : MonoBehaviour
    {
        public static BlackBarsCtrl instance { get; private set; }

        /// <summary>
        /// Static, so once set it stays set for the rest of the run; the static Show and Hide
        /// always forward to that first instance.
        /// </summary>
        private static bool _awoken = false;
        private Animator _animator;

        void Awake()
        {
            if (!_awoken)
            {
                instance = this;
                _animator = GetComponentInChildren<Animator>();
                _awoken = true;
            }
        }

        public static void Show()
        {
            instance.DoShow();
        }
        
        public static void Hide()
        {
            instance.DoHide();
        }

        public void DoShow()
        {
            _animator.SetTrigger("Appear");
        }
        
        public void DoHide()
        {
            _animator.SetTrigger("Disappear");
        }
    }
}
