/*
 * A title menu that starts the TrainStation load and a tutorial on the first key press while
 * allowInput is set, and later unloads and transitions into the game once, raising GameLoading.
 * The transition waits on three flags set in order: _tutorialStarted by OnPlay, _allowStart by the
 * scene-loaded callback, and _started, which blocks repeats. Submit presses invoke the onClick of
 * the Button the EventSystem currently has selected.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ZalveLor
{
public class TitleMenuCtrl : BaseBehaviour
{
    public InputManager.InputAction submitInput;
    public float allowInputDelay = 7.2f;
    public PlayMakerFSM tutorialFsm;
    public Animator loadingTextAnimator;
    public Animator loadingRhinoAnimator;
    
    public event EventHandler GameLoading;

    public bool allowInput;

    public GameObject loadingLevelText;
    public GameObject tutorialManager;

    private bool _allowStart;
    private bool _tutorialStarted;

    private bool _started;

    void OnEnable() {
        ZalveLor.SceneManager.SceneLoadedAsync += OnSceneLoadedAsync;
    }

    void OnDisable()
    {
        ZalveLor.SceneManager.SceneLoadedAsync -= OnSceneLoadedAsync;
    }

    /// <summary>
    /// Runs when the async load completes and opens the transition branch in Update.
    /// </summary>
    void OnSceneLoadedAsync(SceneEventArgs args)
    {
        loadingTextAnimator.SetTrigger("LoadingCompleted");
        loadingRhinoAnimator.SetTrigger("EndAnimation");
        _allowStart = true;
    }
    
    // Use this for initialization
    void Start () {
        loadingLevelText.SetActive(false);
        tutorialManager.SetActive(false);
    }

    // Update is called once per frame
    void Update ()
    {
        bool startIsPressed = Input.anyKey && allowInput;
        
        bool submitIsPressed = InputManager.GetInputDown (InputManager.InputSource.Player1, submitInput) && allowInput;

        if (startIsPressed)
        {
            Debug.Log(LogTag + "startIsPressed returned true for play");
            OnPlay();
        } 
        // OnPlay clears allowInput, so startIsPressed is true here again only on a frame where
        // allowInput is true after loading has finished.
        if (startIsPressed && _allowStart && !_started && _tutorialStarted)
        {
            ZalveLor.SceneManager.AsyncUnloadAndTransition();
            _started = true;
            if (GameLoading != null)
                GameLoading(this, EventArgs.Empty);
        }
        if (submitIsPressed)
        {
            GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            if (currentSelectedGameObject != null)
            {
                Button button = currentSelectedGameObject.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.Invoke();
                }
            }
        }
    }

    private IEnumerator EnableInput()
    {
        allowInput = false;
        yield return new WaitForSeconds(allowInputDelay);
        allowInput = true;
    }

    /// <summary>
    /// The _tutorialStarted guard makes the load, the PlayerPrefs writes and the tutorial start
    /// happen once; clearing allowInput stops a held key from repeating the call.
    /// </summary>
    public void OnPlay()
    {
        Debug.Log(LogTag + "OnPlay called, checking _tutorialStarted");
        if (!_tutorialStarted)
        {
            Debug.Log(LogTag + "OnPlay gonna load scene");
            loadingLevelText.SetActive(true);
            tutorialManager.SetActive(true);

            PlayerPrefs.SetInt("game_players", 1);
            PlayerPrefs.SetString("game_type", "Game");
            PlayerPrefs.SetString("scene_name", "TrainStation");
            ZalveLor.SceneManager.AsyncTransitionTo(Scenes.TrainStation_Game);
            // Disables the Animator on the first Camera that FindObjectOfType returns.
            FindObjectOfType<Camera>().GetComponent<Animator>().enabled = false;

            tutorialFsm.SendEvent ("START_TUTORIAL");

            allowInput = false;

            _tutorialStarted = true;
        }
    }

    public void OnExit()
    {
        Application.Quit();
    }
}
}
