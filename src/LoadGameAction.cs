/*
 * Menu button that starts the train station game with its tutorial. ExecuteAction stores the
 * player count, game type and scene name in PlayerPrefs, begins an async transition, starts the
 * tutorial FSM and blocks menu input, all only on the first call. When SceneManager reports the
 * async load done, the loading animators finish, and a Pause release from either player then
 * unloads and completes the transition, raising GameLoading a single time.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

public class LoadGameAction : MenuAction
{
    public bool singlePlayer;
    public PlayMakerFSM tutorialFsm;
    public PlayMakerFSM controllerFsm;
    public Menu levelRunMenu;
    public Animator loadingTextAnimator;
    public Animator loadingRhinoAnimator;
    public AudioClip notEnabledClip;
    public AudioClip enabledClip;

    public event EventHandler GameLoading;

    /// <summary>
    /// _allowStart turns true once the async load is done; _started makes the final transition fire
    /// only once.
    /// </summary>
    private bool _allowStart;
    private bool _tutorialStarted;
    private bool _started;

    void OnEnable()
    {
        ZalveLor.SceneManager.SceneLoadedAsync += OnSceneLoadedAsync;
    }


    void OnDisable()
    {
        ZalveLor.SceneManager.SceneLoadedAsync -= OnSceneLoadedAsync;
    }

    void OnSceneLoadedAsync(ZalveLor.SceneEventArgs args)
    {
        loadingTextAnimator.SetTrigger("LoadingCompleted");
        loadingRhinoAnimator.SetTrigger("EndAnimation");
        _allowStart = true;
    }

    void Update()
    {
        bool start = InputManager.GetInputUp(InputManager.InputSource.Player1, InputManager.InputAction.Pause) || InputManager.GetInputUp(InputManager.InputSource.Player2, InputManager.InputAction.Pause);
        if (start && _allowStart && !_started)
        {
            ZalveLor.SceneManager.AsyncUnloadAndTransition();
            _started = true;
            if (GameLoading != null)
                GameLoading(this, EventArgs.Empty);
        }
            
    }

    public override void ExecuteAction()
	{
        // This is the MenuAction flag, not the component's: a disabled button only plays
        // notEnabledClip.
        if (!enabled)
        {
            AudioManager.Instance.Play(notEnabledClip);
            return;
        }

        AudioManager.Instance.Play(enabledClip);
        if (!_tutorialStarted)
		{
			// RestartAction reads these keys back, e.g. TrainStation with Game gives
			// TrainStation_Level and TrainStation_Game.
			PlayerPrefs.SetInt("game_players", singlePlayer ? 1 : 2);
			PlayerPrefs.SetString("game_type", "Game");
			PlayerPrefs.SetString("scene_name", "TrainStation");
            ZalveLor.SceneManager.AsyncTransitionTo(ZalveLor.Scenes.TrainStation_Game);
            FindObjectOfType<Camera>().GetComponent<Animator>().enabled = false;
            tutorialFsm.SendEvent("START_TUTORIAL");
            controllerFsm.SendEvent("DISABLE_MENU_INPUT");
            levelRunMenu.inputEnabled = false;
            
            _tutorialStarted = true;
        }
	}
}
