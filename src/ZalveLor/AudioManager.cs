/*
 * Plays and fades audio. Each instance points Instance at itself on its first Awake, so the most
 * recently awakened manager is the one Instance returns. Play takes an object from the SFX or
 * music prefab, either pooled through PoolManager or instantiated directly. It configures that
 * object's AudioSource and reverb, raises BeforePlaying and AfterPlaying around the play call, and
 * returns the controller, which Stop later releases or destroys. The pitch fades drive the mixer
 * parameter "MasterPitch" through Curves.Animate. The volume fades change an AudioSource's volume
 * in steps every 0.2 s.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace ZalveLor
{
    public class AudioManager : BaseBehaviour
    {
        public static AudioManager Instance { get; private set; }
        private bool _awoken;

        public AudioMixer mixer;
        
        public GameObject sfxPrefab;
        public GameObject musicPrefab;

        public Curves.CurveType pitchFadeInCurve;
        public Curves.CurveType pitchFadeOutCurve;

        private const string AudioSourceGroupName = "AddedAudioSources";

        /// <summary>
        /// Handlers receive the configured controller and can change it before playback starts or
        /// after it begins.
        /// </summary>
        public event Action<AudioSourceController> BeforePlaying;
        public event Action<AudioSourceController> AfterPlaying;

        void Awake()
        {
            if (!_awoken)
            {
                _awoken = true;
                Instance = this;
            }
        }

        public void FadeOutMusicPitch(float time)
        {
            StartCoroutine(DoFadeMixerParameter("MasterPitch", 1, 0, time, pitchFadeOutCurve, delay:0));
        }
        
        public void FadeInMusicPitch(float time)
        {
            StartCoroutine(DoFadeMixerParameter("MasterPitch", 0, 1, time, pitchFadeInCurve, delay:0));
        }

        /// <summary>
        /// Lerps from 'from' to 'to' by the curve output: going from 1 to 0, f = 0.25 sets 0.75.
        /// paramName must be exposed on the mixer.
        /// </summary>
        public IEnumerator DoFadeMixerParameter(string paramName, float from, float to, float time, Curves.CurveType curve, float delay = 0f)
        {
            var startPitch = from;
            var fadeCurve = Curves.GetCurve(curve);
            
            yield return Curves.Animate(delay, time, fadeCurve, (f) =>
            {
                var newPitch = Mathf.Lerp(startPitch, to, f);
                
                mixer.SetFloat(paramName, newPitch);
                
            });
        }
        
        public AudioSourceController Play(AudioClip clip, float volume = 1f, float delay = 0f, float cut = 0f, float pitch = 1f,
            Vector3 spawnPosition = default(Vector3), AudioReverbPreset reverbPreset = default(AudioReverbPreset),
            AudioType type = default(AudioType), bool loop = false, bool unityInstantiate = false, bool force2DAudio = false, 
            bool addAudioSource = false, GameObject audioSourceOwner = null)
        {
            if (clip == null)
                return null;

            // The creation path decides how the object must be stopped: pooled objects go back to
            // PoolNames.Audio through Stop(source), and instantiated ones need Stop(source, true).
            var go = unityInstantiate
                ? Instantiate(type == AudioType.SFX ? sfxPrefab : musicPrefab)
                : PoolManager.instantiate(type == AudioType.SFX ? sfxPrefab : musicPrefab, false, PoolNames.Audio);

            go.transform.position = spawnPosition;

            var controller = go.GetComponent<AudioSourceController>();

            controller.Source.clip = clip;

            controller.Source.volume = volume;

            if (type == AudioType.SFX)
            {
                // SFX pitch is randomized within ±0.1, so pitch 1 gives a value from 0.9 to 1.1;
                // music keeps the exact pitch.
                controller.Source.pitch = UnityEngine.Random.Range(pitch - 0.1f, pitch + 0.1f);
            }
            else
            {
                controller.Source.pitch = pitch;
            }
            
            controller.Source.loop = loop;

            // The start offset is clamped to the clip, so a negative cut starts at 0.
            controller.Source.time = Mathf.Clamp(cut, 0, clip.length);

            if (force2DAudio)
            {
                // Spatial blend 0 is fully 2D; otherwise the prefab's blend stays.
                controller.Source.spatialBlend = 0;
            }

            controller.AudioReverbFilter.reverbPreset = reverbPreset;

            if (BeforePlaying != null)
            {
                BeforePlaying(controller);
            }

            controller.Play(delay, loop);
            
            if (AfterPlaying != null)
            {
                AfterPlaying(controller);
            }
            
            return controller;
        }

        public void Stop(AudioSourceController source, bool unityDestroy = false)
        {
            if (unityDestroy)
            {
                Destroy(source.gameObject);
            }
            else
            {
                PoolManager.release(source.gameObject, PoolNames.Audio);
            }
        }

        public IEnumerator StartFadeOutCoroutine(AudioSource source, float volumeDrop)
        {
            if (source == null)
            {
                if (debug) Debug.LogError(LogTag + "source is null, this is a problem");
                yield break;
            }

            // volumeDrop must be positive or the loop never ends. From 1 with a drop of 0.25 it
            // takes four steps, about 0.8 s, and then the volume is forced to 0 and the source
            // stops.
            while (source.volume > 0)
            {
                source.volume -= volumeDrop;
                yield return new WaitForSeconds(0.2f);
            }

            source.volume = 0f;
            source.Stop();
        }

        public IEnumerator StartFadeInCoroutine(AudioSource source, float volumeDrop)
        {
            if (source == null)
            {
                if (debug) Debug.LogError(LogTag + "source is null, this is a problem");
                yield break;
            }

            // Starts silent and rises by volumeDrop every 0.2 s until it reaches 1.
            source.volume = 0f;

            source.Play();
            
            
            while (source.volume < 1)
            {
                source.volume += volumeDrop;
                yield return new WaitForSeconds(0.2f);
            }

            source.volume = 1;
        }
    }
}
