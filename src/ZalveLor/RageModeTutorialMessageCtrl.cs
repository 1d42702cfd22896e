/*
 * Plays the rage mode tutorial timeline, freezes the game at a set point and waits for the player
 * to hold the confirm input until a progress ring fills. Show starts PlayTimeline, which sets
 * Available once the timeline is paused. Update then fills the ring while confirm is held. On
 * reaching amountToDismiss, ResumeDirector restores time, the pause menu and slow motion control,
 * and resumes the timeline.
 */
using ZenroNix.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using static InputManager;

namespace ZalveLor
{
    public class RageModeTutorialMessageCtrl : BaseBehaviour
    {
        #region Public properties
        public bool Available { get; set; }
        #endregion

        #region Editor fields
        public float cutscenePauseTimeStamp;
        public Image circularProgressImage;
        public float amountToDismiss;
        public float increaseRate;
        public InputAction confirmInputAction;
        public SlowMotionData slowMotionData;
        public AudioClip messageSound;
        #endregion

        #region Private fields
        private PlayableDirector _pd;
        private float _currentAmount;
        private bool _increasing;
        private ZenroNix.UI.UIManager _uiManager;
        #endregion

        #region Mono methods
        void Awake()
        {
            _pd = GetComponent<PlayableDirector>();
            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
            Available = false;
        }
        #endregion

        #region Public methods
        public void Show()
        {
            StartCoroutine(PlayTimeline());
        }

        private IEnumerator PlayTimeline()
        {
            // This is a scaled wait of 1.8 seconds, so it runs before time is frozen below and
            // stretches under slow motion.
            yield return new WaitForSeconds(1.8f);

            if (_uiManager != null)
            {
                _uiManager.SendUIEvent("G_UI_TUTORIAL");
            }

            var player = PlayersManager.Instance.MainPlayer;
            // The sound falls back to the world origin when there is no main player.
            var sp = player == null ? Vector3.zero : player.transform.position;

            // Rewinding makes each Show play the timeline from its start.
            _pd.time = 0;
            AudioManager.Instance.Play(messageSound, 1, 0, 0, 1, sp);
            _pd.Play();
            if (_uiManager != null)
            {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }
            Time.timeScale = 0;
            Time.fixedDeltaTime = 0;
            SlowMotionManager.Instance.SetManagedByOtherScript(true);
            // A realtime wait is needed because scaled waits would never end at timeScale 0; after
            // cutscenePauseTimeStamp seconds the timeline pauses and input is accepted.
            yield return new WaitForSecondsRealtime(cutscenePauseTimeStamp);
            Available = true;
            _pd.Pause();
        }
        #endregion

        #region Update methods
        void Update()
        {
            UpdateProgress();
        }

        private void ResumeDirector()
        {
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            SlowMotionManager.Instance.SetManagedByOtherScript(false);
            if (_uiManager != null)
            {
                _uiManager.PreventPauseMenuLoading = false;
                // This guarded pop matches the push made in PlayTimeline.
                if (_uiManager.PreventPauseMenuStack.Count > 0)
                    _uiManager.PreventPauseMenuStack.Pop();
            }
            _pd.Resume();
        }

        private void UpdateProgress()
        {
            if (Available)
            {
                // A press starts filling and a release resets to zero, so letting go early means
                // starting over.
                if (InputManager.GetInputDown(InputManager.InputSource.Player1, confirmInputAction))
                {
                    _increasing = true;
                }
                else if (InputManager.GetInputUp(InputManager.InputSource.Player1, confirmInputAction))
                {
                    _increasing = false;
                    _currentAmount = 0;
                }

                if (_increasing)
                {
                    // Unscaled delta is used because time is frozen; for example, increaseRate 0.5
                    // and amountToDismiss 1 need 2 real seconds of holding.
                    _currentAmount += (increaseRate * Time.unscaledDeltaTime);
                    // Image clamps fillAmount to 0..1, so with amountToDismiss above 1 the ring
                    // shows full before dismissal.
                    circularProgressImage.fillAmount = _currentAmount;
                    if (_currentAmount >= amountToDismiss)
                    {
                        _increasing = false;
                        _currentAmount = 0;
                        ResumeDirector();
                        if (_uiManager != null)
                        {
                            _uiManager.SendUIEvent("G_UI_HUD");
                            Available = false;
                        }
                    }
                }
                else
                {
                    circularProgressImage.fillAmount = 0;
                }
            }
        }
        #endregion        
    }
}
