/*
 * Plays menu button sounds: a select sound when the EventSystem selects the button, and a click
 * sound both from the onClick listener, which is added only while the component is enabled, and
 * from OnPointerClick. Separate audio sources are used for select and click.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Playables;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Button))]
    public class MainMenuButtonCtrl : BaseBehaviour, ISelectHandler, IPointerClickHandler
    {
        public AudioClip onSelectSound;
        public AudioClip onClickSound;
        public AudioSource clickAudioSource;
        public AudioSource selectAudioSource;

        Button _button;

        void Awake()
        {
            _button = GetComponent<Button>();
        }

        void OnEnable()
        {
            _button.onClick.AddListener(PlayClickSound);
        }

        void OnDisable()
        {
            _button.onClick.RemoveListener(PlayClickSound);
        }
        
        public void OnSelect(BaseEventData eventData)
        {
            PlaySelectedSound();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PlayClickSound();
        }

        public void PlayClickSound()
        {
            // PlayOneShot layers the clip over anything already playing on the source instead of
            // restarting it.
            clickAudioSource.PlayOneShot(onClickSound);
        }

        public void PlaySelectedSound()
        {
            selectAudioSource.PlayOneShot(onSelectSound);
        }
    }
}
