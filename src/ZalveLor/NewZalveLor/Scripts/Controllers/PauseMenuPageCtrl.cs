/*
 * Controls one pause menu page: whether its selectables respond, which element the EventSystem
 * selects, and the buttons that change page, resume, restart or quit. Every page starts inactive
 * in Awake, and PauseMenuCtrl turns pages on and off through SetActive as its transitions start
 * and finish. Only the active page reads the Back and Pause inputs; on the home page they resume
 * play, and on other pages they return to Main. Before asking for a new page, a page can store its
 * current selection, so returning to it selects the same element again. Restart and quit both wait
 * for a screen fade first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;
using Rewired.Integration.UnityUI;
using ZenroNix.UI;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    using SceneManager = UnityEngine.SceneManagement.SceneManager;
    using UIManager = ZenroNix.UI.UIManager;
    /// <summary>
    /// Event data for BecameActive and BecameInactive; it carries no values.
    /// </summary>
    public class MenuPageEventArgs : EventArgs
    {
        
    }

        public class PauseMenuPageCtrl : BaseBehaviour
        {
            #region Inspector

            public string menuSceneName;

            /// <summary>
            /// Selected when the page becomes active if defaultSelect is on. With
            /// rememberLastSelected on, it is overwritten by the last selection made before the
            /// page was left.
            /// </summary>
            public GameObject defaulSelected;

            public List<Selectable> UIElements;

            public bool rememberLastSelected = true;

            public bool defaultSelect = true;


            /// <summary>
            /// Decides what Back or Pause does on this page: true resumes play, false returns to
            /// Main.
            /// </summary>
            public bool thisPageIsHome = false;


            public AudioMixer mainAudioMixer;

            public Animator playAnimatorOnEnter;
            public string playAnimationOnEnterBool;

            #endregion

            #region Fields

            private EventSystem _eventSystem;

            private PauseMenuCtrl _pauseMenuCtrl;
            private bool _isActive;
            private UIManager _overlayUi;

            #endregion

            #region Events

            public event EventHandler<MenuPageEventArgs> BecameActive;
            public event EventHandler<MenuPageEventArgs> BecameInactive;

            #endregion
            #region Behaviour Functions
            private void Awake()
            {
                // The EventSystem is taken from the object that carries the Rewired input module,
                // so that module has to exist when the page wakes up.
                _eventSystem = FindObjectOfType<RewiredStandaloneInputModule>().GetComponent<EventSystem>();
                _pauseMenuCtrl = FindObjectOfType<PauseMenuCtrl>().GetComponent<PauseMenuCtrl>();
                _overlayUi = FindObjectOfType<UIManager>();

                // Every page starts inactive; PauseMenuCtrl activates the Main page in its Start.
                SetActive(false);
            }

            private void OnEnable()
            {
                // The screen fades to transparent each time this page's object is enabled.
                Fader.FadeToTransparent(FadeDurations.INGAME_TRANSITION, true, 0, true);
            }


            private void Update() {
                // Inactive pages ignore input, so only the page that PauseMenuCtrl is showing
                // reacts to Back or Pause.
                if (!_isActive)
                {
                    return;
                }

                var backButtonDown = InputManager.GetInputDown(InputManager.InputAction.Back);
                var pauseButtonDown = InputManager.GetInputDown(InputManager.InputAction.Pause);

                if (backButtonDown || pauseButtonDown)
                {
                    if (thisPageIsHome)
                    {
                        OnContinueButtonClick();
                    }
                    else
                    {
                        TransitionToMain();
                    }
                }

                if (InputManager.GetInput(InputManager.InputAction.MoveHorizontal) > 0)
                {

                }
            }
        #endregion

            #region Methods
            #region Actions

            /// <summary>
            /// Turning on makes every listed element interactable, optionally selects the default,
            /// raises BecameActive and sets the enter bool to true. Turning off clears
            /// interactable, raises BecameInactive and sets the bool to false. _isActive is
            /// assigned last, so handlers of either event still read the old IsActive value.
            /// </summary>
            public void SetActive(bool value = true)
            {
            if (value)
            {
                UIElements.ForEach(el => { el.interactable = true; });
                if (defaultSelect)
                {
                    SetDefaulGameObject();
                }

                if (BecameActive != null)
                {
                    BecameActive(this, new MenuPageEventArgs());
                }

                if(playAnimatorOnEnter != null)
                {
                    Debug.Log("Enter Anim");
                    playAnimatorOnEnter.SetBool(playAnimationOnEnterBool, true);
                }
            }
            else
            {
                UIElements.ForEach(el => { el.interactable = false;  });

                if (BecameInactive != null)
                {
                    BecameInactive(this, new MenuPageEventArgs());
                }

                if (playAnimatorOnEnter != null)
                {
                    Debug.Log("Exit Anim");
                    playAnimatorOnEnter.SetBool(playAnimationOnEnterBool, false);
                }
            }

                _isActive = value;
            }

            private void SetDefaulGameObject()
            {
                if (defaulSelected == null)
                {
                    // With nothing to select, navigation events are turned off so that directional
                    // input does not move a selection on this page.
                    _eventSystem.sendNavigationEvents = false;
                }
                else
                {
                    _eventSystem.sendNavigationEvents = true;
                    _eventSystem.SetSelectedGameObject(defaulSelected);

                }
            }

            #region transition callbaks

            private void OnTransitionStart()
            {
                if (rememberLastSelected)
                {
                    // Only a live selection is stored, so an empty selection leaves the previous
                    // default in place.
                    if (_eventSystem.currentSelectedGameObject /* this checks if it doesn't equals null instead, so we can use the other condition */)
                    {
                        defaulSelected = _eventSystem.currentSelectedGameObject;
                    }

                }
            }
            #endregion
            #endregion

        #endregion

        #region Properties

            public bool IsActive
            {
                get { return _isActive; }
            }

            #endregion

            #region Transitions
            public void TransitionToMovesList()
            {
                // The selection is saved before the request, even if PauseMenuCtrl then refuses it
                // because another transition is running.
                OnTransitionStart();
                _pauseMenuCtrl.TransitionTo(PauseMenuCtrl.Page.MovesList);
            }

            public void TransitionToControls()
            {
                OnTransitionStart();
                _pauseMenuCtrl.TransitionTo(PauseMenuCtrl.Page.Controls);
            }

            public void TransitionToOptions()
            {
                OnTransitionStart();
                _pauseMenuCtrl.TransitionTo(PauseMenuCtrl.Page.Options);
            }

            public void TransitionToCredits()
            {
                OnTransitionStart();
                _pauseMenuCtrl.TransitionTo(PauseMenuCtrl.Page.Credits);
            }

            public void TransitionToMain()
            {
                OnTransitionStart();
                _pauseMenuCtrl.TransitionTo(PauseMenuCtrl.Page.Main);

            }
            #endregion

            #region Menu button callbacks

            public void OnContinueButtonClick()
            {
                // Resuming goes through the UIManager's GoToHUD event; this method unloads no
                // scene itself.
                _overlayUi.SendUIEvent("GoToHUD");

            }

            private IEnumerator DoContinue()
            {
                yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);
                SceneManager.UnloadSceneAsync(menuSceneName);
            }

            public void OnExitButtonClick()
            {
                StartCoroutine(DoExitGame());
            }

            private IEnumerator DoExitGame()
            {
                yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);
                mainAudioMixer.SetFloat("MusicLowpassCutoff", 22000f);
                mainAudioMixer.SetFloat("SfxLowpassCutoff", 22000f);
                Application.Quit();
            }

            public void OnRestartClick()
            {
                StartCoroutine(DoRestartGame());
            }

            private IEnumerator DoRestartGame()
            {
                yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);
                // Time.timeScale carries over between scene loads, so it is set back to 1 before
                // the reload.
                Time.timeScale = 1;
                mainAudioMixer.SetFloat("MusicLowpassCutoff", 22000f);
                mainAudioMixer.SetFloat("SfxLowpassCutoff", 22000f);
                var sceneCount = SceneManager.sceneCount;
                var gameSceneFound = false;
                // Loads the first open scene whose lower-cased name contains game. Example: with
                // UI_Menu and Level_Game open, Level_Game is reloaded. LoadScene's default single
                // mode replaces every open scene.
                for (var sceneIndex = 0; sceneIndex < sceneCount; sceneIndex++)
                {
                    var scene = SceneManager.GetSceneAt(sceneIndex);
                    if (scene.name.ToLower().Contains("game"))
                    {
                        SceneManager.LoadScene(scene.name);
                        gameSceneFound = true;
                        break;
                    }
                }

                // If no open scene matches, the active scene is reloaded instead.
                if (!gameSceneFound)
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
            }

            #endregion
        }
    }
