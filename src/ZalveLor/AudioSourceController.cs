/*
 * Plays a pooled AudioSource after a delay and, unless kept alive, releases its GameObject to the
 * audio pool once playback stops. The source is cached in OnEnable, which Play, the coroutines and
 * OnDespawned rely on; the Source and AudioReverbFilter properties fetch and cache lazily for
 * outside callers.
 */
using System.Collections;
using UnityEngine;


namespace ZalveLor
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioSourceController : MonoBehaviour
    {
        [HideInInspector]
        public float currentTime;

        private AudioSource _audioSource;

        public AudioSource Source
        {
            get
            {
                if (_audioSource == null)
                {
                    return _audioSource = GetComponent<AudioSource>();
                }

                return _audioSource;
            }
        }

        private AudioReverbFilter _audioReverb;

        public AudioReverbFilter AudioReverbFilter
        {
            get
            {
                if (_audioReverb == null)
                {
                    return _audioReverb = GetComponent<AudioReverbFilter>();
                }

                return _audioReverb;
            }
        }

        private bool _started;
        private float _currentPitch;

        void OnDespawned()
        {
            _audioSource.Stop();
        }

        void OnEnable()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Relies on OnEnable having cached the source first. Plays from the time already set on
        /// the source and stores the pitch in use.
        /// </summary>
        public void Play(float delay, bool keepAlive = false)
        {
            _currentPitch = _audioSource.pitch;
            _started = true;
            StartCoroutine(PlayDelayed(delay, keepAlive));
        }

        private IEnumerator PlayDelayed(float delay, bool keepAlive)
        {
            // WaitForSeconds counts scaled time, so a time scale of 0 holds the sound back.
            yield return new WaitForSeconds(delay);
            _audioSource.Play();
            if (!keepAlive)
            {
                StartCoroutine(DestroyOnEnd());
            }
        }

        private IEnumerator DestroyOnEnd()
        {
            // Polls once per frame; the object is released as soon as isPlaying turns false,
            // including when the source is stopped early.
            while (_audioSource.isPlaying)
            {
                yield return null;
            }

            PoolManager.release(gameObject, PoolNames.Audio);
        }
    }
}
