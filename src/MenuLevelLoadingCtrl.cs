/*
 * Drives a loading-screen menu: after a startup delay any key starts the TrainStation load and a
 * tutorial, the scene-loaded callback marks loading as finished, and the Pause action then unloads
 * and transitions into the game once, raising GameLoading. Three private flags record progress in
 * order: _tutorialStarted is set by OnPlay, _allowStart by the load callback and _started by the
 * transition, and the transition needs the first two set and the third still clear. Submit presses
 * are passed on to whichever Button the EventSystem has selected.
 */
using System;
using System.Collections;
using ZalveLor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using SceneManager = ZalveLor.SceneManager;

public class MenuLevelLoadingCtrl : MonoBehaviour
{
	public InputManager.InputAction submitInput;
	public float allowInputDelay = 7.2f;
	public PlayMakerFSM tutorialFsm;
	public Animator loadingTextAnimator;
	public Animator loadingRhinoAnimator;

	/// <summary>
	/// Raised right after the unload-and-transition call in Update, which can run only once.
	/// </summary>
	public event EventHandler GameLoading;

	public bool allowInput;

	public GameObject loadingLevelText;
	public GameObject tutorialManager;

	private bool _allowStart;
	private bool _tutorialStarted;

	private bool _started;

	private void OnEnable()
	{
		SceneManager.SceneLoadedAsync += OnSceneLoadedAsync;
	}

	private void OnDisable()
	{
		SceneManager.SceneLoadedAsync -= OnSceneLoadedAsync;
	}

	/// <summary>
	/// Fires when the async load finishes; until then the Pause branch in Update stays closed.
	/// </summary>
	private void OnSceneLoadedAsync(SceneEventArgs args)
	{
		loadingTextAnimator.SetTrigger("LoadingCompleted");
		loadingRhinoAnimator.SetTrigger("EndAnimation");
		_allowStart = true;
	}

	// Use this for initialization
	private void Start()
	{
		StartCoroutine(EnableInput());
		loadingLevelText.SetActive(false);
		tutorialManager.SetActive(false);
	}

	// Update is called once per frame
	private void Update()
	{
		// Input.anyKey stays true while a key is held, but OnPlay clears allowInput, so this is
		// false again from the next frame.
		bool startIsPressed = Input.anyKey && allowInput;
		bool pauseIsPressed = InputManager.GetInputDown(InputManager.InputAction.Pause);
		bool submitIsPressed = InputManager.GetInputDown(InputManager.InputSource.Player1, submitInput) && allowInput;
		
		if (startIsPressed)
		{
			Debug.Log("startIsPressed returned true for play");
			OnPlay();
		}
		// Pause is not gated by allowInput; _started limits this branch to a single run.
		if (pauseIsPressed && _allowStart && !_started && _tutorialStarted)
		{
			SceneManager.AsyncUnloadAndTransition();
			
			_started = true;

			if (GameLoading != null)
				GameLoading(this, EventArgs.Empty);
		}
		if (submitIsPressed)
		{
			if (EventSystem.current == null)
				return;
			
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
	/// <summary>
	/// WaitForSeconds counts scaled time, so with the default 7.2 input stays blocked that many
	/// scaled seconds.
	/// </summary>
	private IEnumerator EnableInput()
	{
		allowInput = false;
		yield return new WaitForSeconds(allowInputDelay);
		allowInput = true;
	}
	public void OnPlay()
	{
		Debug.Log("OnPlay called, checking _tutorialStarted");
		if (!_tutorialStarted)
		{
			Debug.Log("OnPlay gonna load scene");

			loadingLevelText.SetActive(true);
			tutorialManager.SetActive(true);

			PlayerPrefs.SetInt("game_players", 1);
			PlayerPrefs.SetString("game_type", "Game");
			PlayerPrefs.SetString("scene_name", "TrainStation");
			
			SceneManager.AsyncTransitionTo(Scenes.TrainStation_Game);
			
			FindObjectOfType<Camera>().GetComponent<Animator>().enabled = false;

			tutorialFsm.SendEvent("START_TUTORIAL");

			allowInput = false;

			_tutorialStarted = true;
		}
	}

	public void OnExit()
	{
		Application.Quit();
	}
}
