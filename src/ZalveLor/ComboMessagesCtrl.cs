/*
 * Spawns combo message prefabs under this transform and can play one sound for each message. The
 * clip is looked up by soundFxName once in Awake, so changing soundFxName later has no effect.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ComboMessagesCtrl : BaseBehaviour
    {
        public GameObject messagePrefab;

        public bool playSound;
        public string soundFxName;

        private Animator _animator;

        private SoundFXManager _sfxm;
        private AudioManager _am;
        private AudioClip _clip;

        private EventsManager _em;

        private void Awake()
        {
            _sfxm = FindObjectOfType<SoundFXManager>();
            _am = FindObjectOfType<AudioManager>();
            _em = FindObjectOfType<EventsManager>();

            _clip = _sfxm.GetSound(soundFxName);
        }

        public void AddMessage(string message)
        {
            var msg = Instantiate(messagePrefab, transform, true);
            msg.transform.localScale = Vector3.one;
            // Moving the new message to first sibling puts it ahead of older messages in hierarchy
            // and layout order.
            msg.transform.SetAsFirstSibling();
            var msgCtrl = msg.GetComponent<ComboMessageCtrl>();
            msgCtrl.SetText(message);

            if (playSound)
                _am.Play(_clip);
        }
    }
}
