/*
 * Keeps the post-processing profile on the source camera and tracks the set of active camera
 * effects. On enable it picks the profile listed for the active scene, resolves the source camera
 * and applies that profile. ChangeProfile and SetProfileLerp blend to a temporary profile through
 * a TimeUpdatableProfile component and return to the default profile after the blend plus a delay;
 * SafeReset forces that return after safeResetTime real seconds. The toggled flag blocks new
 * blends until the return starts. Effect ids are kept in a list and forwarded to each cached
 * camera's GameCameraCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
    public class PostProcessingManager : Singleton<PostProcessingManager>
    {
        [System.Serializable]
        public class PostProcessingLevelPair
        {
            public Level level;
            public PostProcessingProfile profile;
        }

        [System.Serializable]
        public class EffectDataLevelOverride
        {
            public Level level;
            public EffectDataBase dataOverride;
        }

        [System.Serializable]
        public class EffectDataPair
        {
            public string effectId;
            public EffectDataBase data;
            public EffectDataLevelOverride[] levelOverrides;
        }

        public Camera sourceCamera;

        public PostProcessingProfile defaultProfile;

        public PostProcessingLevelPair[] defaultProfiles;

        public bool toggled;

        public float safeResetTime;

        public bool disableGlobally;

        [Header("Camera Effects Data")]
        public EffectDataPair[] effectsData;

        public float effectApplyDelay;
        private List<string> _activeCameraEffects = new List<string>();

        private PostProcessingBehaviour _behaviour;

        private PostProcessingProfile _oldProfile;

        private float _transitionTime;

        private float _duration;

        private bool _reset;

        private Coroutine _resetter;

        private Coroutine _safeResetter;
        
        private Camera[] _cameras;

        /// <summary>
        /// Hides the base accessor so callers get the typed manager from the shared mInstance.
        /// </summary>
        public static new PostProcessingManager Instance
        {
            get => (PostProcessingManager) mInstance;
            set => mInstance = value;
        }

        public List<string> ActiveCameraEffects => _activeCameraEffects;

        private void OnEnable()
        {
            var currentLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            // SingleOrDefault throws if two pairs name the same scene; with none, the inspector
            // defaultProfile is kept but is not applied to the camera.
            var defaultPair = defaultProfiles.SingleOrDefault(p => p.level.sceneName == currentLevel);
            if (defaultPair == null)
                Debug.LogWarning($"Could not find any profile for scene \"{currentLevel}\"");
            else
                defaultProfile = defaultPair.profile;

            _cameras = FindObjectsOfType<Camera>();
            
            // The fallback order is the camera under a CameraController, else Camera.main when no
            // controller exists. A controller without a child camera leaves sourceCamera null, and
            // later lookups then use Camera.main.
            if (sourceCamera == null)
            {
                var cc = FindObjectOfType<CameraController>();
                if (cc == null)
                {
                    Debug.LogError("Could not find any CameraController in the scene");
                    sourceCamera = Camera.main;
                }
                else
                {
                    var c = cc.GetComponentInChildren<Camera>();
                    if (c == null)
                        Debug.LogError("No camera was found as child of CameraController. Aborting.");
                    else
                        sourceCamera = c;
                }
            }

            if (sourceCamera != null)
            {
                var behaviour = sourceCamera.GetComponent<PostProcessingBehaviour>();
                if (behaviour == null)
                {
                    Debug.LogError("No PostProcessingBehaviour on sourceCamera");
                }
                else
                {
                    if (defaultPair != null) behaviour.profile = defaultProfile;
                }
            }
        }

        public void ChangeProfile(PostProcessingProfile newProfile, float transitionTime, float duration = 0.1f,
            bool reset = true)
        {
            // disableGlobally gates only this entry point; SetProfileLerp performs the same steps
            // without checking it.
            if (disableGlobally) return;
            
            if (!toggled)
            {
                SetProfile(newProfile, transitionTime, duration, reset);
                // Restarting the timer makes SafeReset count from the newest swap.
                if (_safeResetter != null) StopCoroutine(_safeResetter);
                _safeResetter = StartCoroutine(SafeReset());
            }
        }

        public PostProcessingProfile GetCachedProfile()
        {
            return _oldProfile;
        }

        public void SetProfile(PostProcessingProfile newProfile, float transitionTime, float duration = 0.1f,
            bool reset = true)
        {
            // toggled is set before the checks below, so an early return still leaves it true
            // until a reset coroutine clears it.
            toggled = true;
            _behaviour = sourceCamera == null
                ? Camera.main.GetComponentInChildren<PostProcessingBehaviour>()
                : sourceCamera.GetComponentInChildren<PostProcessingBehaviour>();

            if (_behaviour == null)
            {
                if (debug)
                    Debug.LogError(LogTag + "there is no behaviour on given camera.");

                return;
            }

            _reset = reset;
            _transitionTime = transitionTime;
            _duration = duration;
            // Every call overwrites _oldProfile with what the camera shows now, including the
            // blend back to default, which records the temporary profile.
            _oldProfile = _behaviour.profile;

            if (newProfile == null)
            {
                Debug.LogError(LogTag + "New profile was null. Why? Let's find out.");
                return;
            }

            // Each blend adds its own component and subscribes OnLerpingEnded to it; the handler
            // reads _reset and _duration from the latest call.
            var updatable = _behaviour.gameObject.AddComponent<TimeUpdatableProfile>();
            updatable.LerpOverTimeTo(_behaviour, newProfile, transitionTime);
            updatable.LerpingEnded += OnLerpingEnded;
        }

        /// <summary>
        /// Swaps instantly without touching toggled or starting any reset; a null profile only
        /// records the current one in _oldProfile.
        /// </summary>
        public void SetProfile(PostProcessingProfile newProfile)
        {
            var behaviour = sourceCamera == null
                ? Camera.main.GetComponentInChildren<PostProcessingBehaviour>()
                : sourceCamera.GetComponentInChildren<PostProcessingBehaviour>();

            if (!behaviour) return;

            _oldProfile = behaviour.profile;

            if (newProfile)
            {
                behaviour.profile = newProfile;
            }
        }

        public void SetProfileLerp(PostProcessingProfile newProfile, float transitionTime, float duration = 0.1f,
            bool reset = true)
        {
            if (!toggled)
            {
                SetProfile(newProfile, transitionTime, duration, reset);
                if (_safeResetter != null) StopCoroutine(_safeResetter);
                _safeResetter = StartCoroutine(SafeReset());
            }
        }

        /// <summary>
        /// Instantly puts back the profile cached by the last SetProfile call.
        /// </summary>
        public void ResetProfile()
        {
            var behaviour = sourceCamera == null
                ? Camera.main.GetComponentInChildren<PostProcessingBehaviour>()
                : sourceCamera.GetComponentInChildren<PostProcessingBehaviour>();

            if (behaviour)
            {
                behaviour.profile = _oldProfile;
            }
        }

        public void ApplyCameraEffect(string id, bool apply, bool refreshCameras = false)
        {
            // The list never holds an id twice, but the effect is still forwarded to the cameras
            // on every call, even when the id was already in that state.
            if (apply) {
                if(!_activeCameraEffects.Contains(id))
                    _activeCameraEffects.Add(id);
            }
            else
            {
                if (_activeCameraEffects.Contains(id))
                    _activeCameraEffects.Remove(id);
            }

            var at = string.Empty;
            foreach (var effect in _activeCameraEffects)
            {
                at += effect + ", ";
            }
            Debug.Log("Active Camera Effects: " + at);
            
            // _cameras is the set found in OnEnable unless refreshCameras rescans, so cameras
            // created later are reached only after a refresh.
            if (refreshCameras) _cameras = FindObjectsOfType<Camera>();

            foreach (var c in _cameras)
            {
                var applier = c.GetComponent<GameCameraCtrl>();
                if(applier)
                    applier.ApplyEffect(id, apply);
            }
        }

        public EffectDataBase GetEffectData(string fxId)
        {
            // Returns the first pair with this id, swapped for its override whose level matches
            // the active scene; an unknown id gives null.
            var effectSetPair = effectsData.FirstOrDefault(ed => ed.effectId == fxId);
            if (effectSetPair != null)
            {
                var currentSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                var overrideMatch = effectSetPair.levelOverrides.FirstOrDefault(o => o.level.sceneName == currentSceneName);
                return overrideMatch != null ? overrideMatch.dataOverride : effectSetPair.data;
            }

            return null;
        }

        public bool CameraEffectIsApplied(string id)
        {
            return _activeCameraEffects.Contains(id);
        }

        private void OnLerpingEnded(object sender, LerpingEndedEventArgs e)
        {
            // The return to default runs only when the blend was started with reset true; for
            // example, ChangeProfile(p, 0.5, 2) blends for 0.5 s, waits 2 real seconds, then
            // blends back over 0.5 s.
            if (_reset)
            {
                if (debug)
                    Debug.Log(LogTag + "Starting reset coroutine");
                StartCoroutine(ResetProfile(_duration));
            }
        }

        private IEnumerator ResetProfile(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            // reset false keeps this blend back from scheduling another return, and toggled clears
            // as soon as the blend starts, not when it ends.
            SetProfile(defaultProfile, _transitionTime, .1f, false);
            toggled = false;
        }

        private IEnumerator SafeReset()
        {
            // A realtime wait means a slowed or frozen timeScale does not delay the forced return.
            yield return new WaitForSecondsRealtime(safeResetTime);
            // This reset runs even when the lerp's own reset already ran, unless a newer swap has
            // started; both go back to the default profile.
            _resetter = StartCoroutine(ResetProfile(0f));
        }
    }
}
