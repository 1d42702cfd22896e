/*
 * Plays its CutsceneCtrl list in order, waiting for each cutscene's DoPlay before starting the
 * next. Awake marks each cutscene as ManagedBySequence, so the sequence handles their fade-ins.
 * Mixed cutscenes keep the main camera on, other types turn it off, and the camera goes off again
 * after a Mixed cutscene ends. Start events fire with the first cutscene and end events with the
 * last. Unless keepBlackScreenEnd is set, the camera is then restored and the screen faded clear.
 */
using DG.Tweening;
using ZalveLor.Sensors;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;

namespace ZalveLor
{
    [Serializable]
    public class CutscenesSequenceCtrl : BaseBehaviour
    {
        public CutsceneCtrl[] cutscenes;

        public PlayerSensor triggerSensor;

        public bool playOnAwake;

        public bool keepBlackScreenEnd;

        public bool dialogSequence;

        /// <summary>
        /// Set only by the sensor path, so a direct PlayCutscenes call or playOnAwake can still be
        /// followed by a sensor-triggered run.
        /// </summary>
        bool _sequenceStarted;

        CutsceneCtrl _currentCutscene;

        Coroutine _player;

        ScreenFader _fader;

        CameraController _cc;
        Camera _mainCamera;

        CutscenesManager _cm;

        public event EventHandler SequenceStarted;

        public event EventHandler SequenceEnded;

        void Awake()
        {
            _cm = FindObjectOfType<CutscenesManager>();

            _cc = FindObjectOfType<CameraController>();
            if (_cc != null)
            {
                _mainCamera = _cc.GetComponentInChildren<Camera>();
            }

            foreach (CutsceneCtrl c in cutscenes)
            {
                if (c == null)
                    continue;

                c.ManagedBySequence = true;
            }

            if (playOnAwake)
            {
                PlayCutscenes();
            }
        }

        void OnEnable()
        {
            if (triggerSensor == null)
                return;

            triggerSensor.PlayerFound += OnPlayerFound;
        }

        void OnDisable()
        {
            if (triggerSensor == null)
                return;

            triggerSensor.PlayerFound -= OnPlayerFound;
        }

        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Rhino && !_sequenceStarted)
            {
                _sequenceStarted = true;
                PlayCutscenes();
            }
        }

        public CutsceneCtrl GetCurrentCutscene()
        {
            return _currentCutscene;
        }

        public void PlayCutscenes()
        {
            StartCoroutine(DoPlay());
        }

        /// <summary>
        /// Sums the director durations only; fades, videos and looping waits are not counted.
        /// Example: timelines of 4 s and 6 s give 10.
        /// </summary>
        public double GetTotalCutscenesDuration()
        {
            double totalDuration = 0;
            
            foreach(CutsceneCtrl c in cutscenes)
            {
                PlayableDirector p = c.GetComponent<PlayableDirector>();
                totalDuration += p.duration;
            }

            return totalDuration;
        }

        IEnumerator DoFadeIn(CutsceneCtrl c)
        {
            yield return Fader.FadeToTransparent(c.fadeInDuration, true);
        }

        IEnumerator LateDisableMainCamera()
        {
            if(_mainCamera == null)
            {
                Debug.LogError(LogTag + "Main camera is null");
                yield break;
            }

            yield return new WaitForEndOfFrame();
            _mainCamera.enabled = false;
        }

        void EnableMainCamera(bool enable)
        {
            if(_mainCamera != null)
            {
                _mainCamera.enabled = enable;
            }
        }

        void AutoCheckDisableMainCamera(CutsceneCtrl c)
        {
            if (c.type == CutsceneType.Mixed)
            {
                EnableMainCamera(true);
            }
            else
            {
                EnableMainCamera(false);
            }
        }

        public IEnumerator DoPlay()
        {
            if (cutscenes.Length <= 0)
            {
                yield break;
            }

            for (int i = 0; i < cutscenes.Length; i++)
            {
                _currentCutscene = cutscenes[i];

                //Always check and disable first, then play, and so forth.
                if (i != 0)
                {
                    AutoCheckDisableMainCamera(_currentCutscene);
                }

                if (i == 0)
                {
                    if (SequenceStarted != null)
                    {
                        SequenceStarted(this, EventArgs.Empty);
                    }

                    _cm.TriggerCutsceneSequenceStartedEvent(this);

                    // For the first cutscene, the camera switch happens while the screen is
                    // covered, then the fade back runs without waiting.
                    if (_currentCutscene.fadeInDuration > 0)
                    {
                        yield return Fader.FadeToColor(_currentCutscene.fadeInDuration);

                        AutoCheckDisableMainCamera(_currentCutscene);

                        Fader.FadeToTransparent(_currentCutscene.fadeInDuration);
                    }
                    else
                    {
                        AutoCheckDisableMainCamera(_currentCutscene);
                    }
                }
                else
                {
                    // Later cutscenes fade in alongside their own playback.
                    StartCoroutine(DoFadeIn(_currentCutscene));
                }

                yield return StartCoroutine(_currentCutscene.DoPlay());

                if(_currentCutscene.type == CutsceneType.Mixed)
                {
                    EnableMainCamera(false);
                }

                if (i == cutscenes.Length - 1)
                {
                    if (SequenceEnded != null)
                    {
                        SequenceEnded(this, EventArgs.Empty);
                    }

                    _cm.TriggerCutsceneSequenceEndedEvent(this);

                    // When keepBlackScreenEnd is true, both the camera and the screen are left as
                    // the last cutscene set them.
                    if (keepBlackScreenEnd == false)
                    {
                        EnableMainCamera(true);
                        Fader.FadeToTransparent(_currentCutscene.fadeOutDuration);
                    }
                }
            }
        }
    }
}
