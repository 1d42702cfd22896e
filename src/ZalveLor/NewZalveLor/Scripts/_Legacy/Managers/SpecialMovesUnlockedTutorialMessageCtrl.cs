/*
 * Shows a tutorial message by playing a timeline from its start, with a sound at the main player's
 * position. It freezes time and pauses the timeline after cutscenePauseTimeStamp real seconds.
 * Holding the confirm input then fills a circular progress image, and reaching amountToDismiss
 * resumes the timeline at normal speed. While the message is up, SlowMotionManager is put under
 * other-script management and a pause-prevention entry is pushed on the UIManager stack, and
 * ResumeDirector undoes both.
 */
using ZalveLor;
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace ZalveLor.NewZalveLor.Scripts._Legacy.Managers
{
    using UIManager = ZenroNix.UI.UIManager;
    public class SpecialMovesUnlockedTutorialMessageCtrl : BaseBehaviour
    {
        public float cutscenePauseTimeStamp;
        public Image circularProgressImage;
        public float amountToDismiss;
        public float increaseRate;
        public InputManager.InputAction confirmInputAction;
        public SlowMotionData slowMotionData;
        public AudioClip messageSound;

        /// <summary>
        /// Set once the timeline pauses, and progress input is read only while it is true.
        /// </summary>
        public bool Available { get; set; }

        private PlayableDirector _pd;
        private float _currentAmount;
        private bool _increasing;
        private UIManager _uiManager;

        private void Awake()
        {
            _pd = GetComponent<PlayableDirector>();
            _uiManager = FindObjectOfType<UIManager>();

            Available = false;
        }

        public void Show()
        {
            StartCoroutine(PlayTimeline());
        }

        private System.Collections.IEnumerator PlayTimeline()
        {
            if (_uiManager != null)
            {
                _uiManager.SendUIEvent("G_UI_TUTORIAL");
            }
            PlayerController player = PlayersManager.Instance.MainPlayer;
            // Falls back to the world origin when there is no main player.
            Vector3 sp = (player == null) ? Vector3.zero : player.transform.position;

            _pd.time = 0f;
            AudioManager.Instance.Play(messageSound, 1f, 0f, 0f, 1f, sp);
            _pd.Play();

            if (_uiManager != null)
            {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }
            // With time frozen, the wait below and the progress updates rely on real and unscaled
            // time.
            Time.timeScale = 0f;
            // Keeps SlowMotionManager from starting or ending slow motion, which would overwrite
            // the zero time scale.
            SlowMotionManager.Instance.SetManagedByOtherScript(true);

            yield return new WaitForSecondsRealtime(cutscenePauseTimeStamp);

            Available = true;
            _pd.Pause();
        }

        private void Update()
        {
            UpdateProgress();
        }

        private void ResumeDirector()
        {
            _pd.Resume();
            // Always restores full speed and a 0.02 physics step, whatever scale was in force
            // before Show.
            Time.timeScale = 1f;
            Time.fixedDeltaTime = .02f;
            SlowMotionManager.Instance.SetManagedByOtherScript(false);
            if (_uiManager == null)
            {
                return;
            }
            _uiManager.PreventPauseMenuLoading = false;
            // Pops one entry if any remain, matching the push in PlayTimeline.
            if (_uiManager.PreventPauseMenuStack.Count > 0)
            {
                _uiManager.PreventPauseMenuStack.Pop();
            }
        }

        private void UpdateProgress()
        {
            if (Available)
            {
                if (InputManager.GetInputDown(InputManager.InputSource.Player1, confirmInputAction))
                {
                    _increasing = true;
                }
                else if (InputManager.GetInputUp(InputManager.InputSource.Player1, confirmInputAction))
                {
                    // Releasing confirm resets progress, so the hold must be continuous.
                    _increasing = false;
                    _currentAmount = 0f;
                }

                if (_increasing)
                {
                    // With an increaseRate of 0.5 and an amountToDismiss of 1, a steady hold
                    // dismisses after 2 real seconds, even at a time scale of 0.
                    _currentAmount += increaseRate * Time.unscaledDeltaTime;
                    circularProgressImage.fillAmount = _currentAmount;
                    if (_currentAmount >= amountToDismiss)
                    {
                        _increasing = false;
                        _currentAmount = 0f;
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
                    circularProgressImage.fillAmount = 0f;
                }
            }
        }
    }
}

public class CutsceneEventArgs : System.EventArgs
{
    public string cutsceneName;
}

public class PlayerEnteredAreaEventArgs : System.EventArgs
{
    public AudioClip newClip;
}
