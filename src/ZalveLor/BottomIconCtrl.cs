/*
 * UI icon whose sprite and sound clip are assigned from outside; Show fires the animator's Show
 * trigger and plays the clip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Image), typeof(Animator), typeof(AudioSource))]
    public class BottomIconCtrl : BaseBehaviour
    {
        private Animator _animator;
        private Image _image;
        private AudioSource _audioSource;

        void Awake()
        {
            _animator = GetComponent<Animator>();
            _image = GetComponent<Image>();
            _audioSource = GetComponent<AudioSource>();
        }

        public void Show()
        {
            // Resetting first clears a trigger left unconsumed from an earlier call before setting
            // it again.
            _animator.ResetTrigger("Show");
            _animator.SetTrigger("Show");
            _audioSource.Play();
        }

        public void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }

        public void SetAudioClip(AudioClip clip)
        {
            _audioSource.clip = clip;
        }
    }
}
