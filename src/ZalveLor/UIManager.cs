/*
 * Manages the in-game UI pages (game, pause, moves and settings) by sliding them on and off screen
 * through their RectTransform offsets. Back and pause input in Update, along with the pause-menu
 * button handlers, add target pages to a queue. Update starts a queued transition only when no
 * slide coroutines are running, and each transition moves the entering page in and the current
 * page out at the same time. Entering the pause, moves or settings page pauses the game through
 * SlowMotionManager, and returning to the game page resumes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveLor
{
	public class UIManager : BaseBehaviour
	{
		[Header("General Settings")]
		public float sideOffset = 4000;

		public float transitionDuration = 1f;
		public float backgroundFadeDuration = 0.5f;
		public Side enterSide = Side.Left;
		/// <summary>
		/// With no value set this is Side.Right, the first enum member.
		/// </summary>
		public Side exitSide;

		[Header("Pages")]
		public UIPageCtrl game;

		public GameObject gameFirstSelected;
		public UIPageCtrl pause;
		public GameObject pauseFirstSelected;
		public UIPageCtrl moves;
		public GameObject movesFirstSelected;
		public UIPageCtrl settings;
		public GameObject settingsFirstSelected;

		[Header("Inputs")]
		public InputManager.InputAction pauseInput;
		public InputManager.InputAction backInput;

		private UIPageCtrl _currentUIPageCtrl;
		private List<UIPageCtrl> _allPages;
		private Vector2 _outLeft;
		private Vector2 _outRight;
		private Queue<UIPageCtrl> _transitionToQueue;
		/// <summary>
		/// Counts PerformTransition coroutines that have not finished yet; it is zero only when no
		/// page is moving.
		/// </summary>
		private int _runningCoroutines;
		private EventSystem _eventSystem;
		private StandaloneInputModule _inputModule;
		private bool _awoken;
		public static UIManager Instance { get; private set; }

		private void Awake()
		{
			// The flag makes the singleton and EventSystem setup run only once for this component.
			if (_awoken)
				return;

			_awoken = true;
			Instance = this;
			_eventSystem = FindObjectOfType<EventSystem>();
			_inputModule = null;
		}

		private void OnEnable()
		{
			// A fresh queue on every enable drops any transitions still pending from before the
			// component was disabled.
			_transitionToQueue = new Queue<UIPageCtrl>();
		}

		private void OnDestroy()
		{
			Instance = null;
		}

		private void Start()
		{
			// The off-screen positions are computed once here, so changing sideOffset later has no
			// effect.
			_outLeft = new Vector2(-sideOffset, 0);
			_outRight = new Vector2(sideOffset, 0);

			InitializeAllPagesList();

			// Every page is parked off to the left, then the game page is placed at zero offsets
			// and becomes current without animating.
			SetAsideAll(Side.Left);
			SetTo(game);
		}

		private void Update()
		{
			// At most one queued transition starts per frame. StartCoroutine runs each coroutine
			// up to its first yield, so the counter is already above zero before the next frame
			// checks it.
			if (_runningCoroutines == 0 && _transitionToQueue.Count > 0) DequeueTransitionTo();

			//Bug Workaround:
			//The back input needs to be registered up but the pause
			//input needs to be registered down to work correctly
			var backUp = InputManager.GetInputUp(InputManager.InputSource.Player1, backInput) ||
			             InputManager.GetInputUp(InputManager.InputSource.Player2, backInput);

			var pauseDown = InputManager.GetInputDown(pauseInput);


			if (backUp)
			{
				UIPageCtrl targetPageCtrl = null;
				GameObject firstSelected = null;
				// True only when going back to pause, so from pause back to game the slow
				// motion is disabled.
				var pauseGame = false;
				// Back from pause returns to the game unpaused; back from settings or moves
				// returns to pause and keeps the game paused. On any other page no transition is
				// queued.
				if (_currentUIPageCtrl == pause)
				{
					targetPageCtrl = game;
					firstSelected = gameFirstSelected;
				}
				else if (_currentUIPageCtrl == settings)
				{
					targetPageCtrl = pause;
					firstSelected = pauseFirstSelected;
					pauseGame = true;
				}
				else if (_currentUIPageCtrl == moves)
				{
					targetPageCtrl = pause;
					firstSelected = pauseFirstSelected;
					pauseGame = true;
				}

				if (targetPageCtrl != null)
					EnqueueTransitionTo(targetPageCtrl, pauseGame);
				// This runs even when no page matched, and then passes null, which clears the
				// current selection.
				_eventSystem.SetSelectedGameObject(firstSelected);
			}

			if (pauseDown)
			{
				// Pause toggles: from the game page it opens pause, and from any other page it
				// goes straight back to the game and resumes.
				if (_currentUIPageCtrl == game)
				{
					EnqueueTransitionTo(pause, true);
					_eventSystem.SetSelectedGameObject(pauseFirstSelected);
				}
				else
				{
					EnqueueTransitionTo(game, false);
					_eventSystem.SetSelectedGameObject(gameFirstSelected);
				}
			}
		}

		private void InitializeAllPagesList()
		{
			_allPages = new List<UIPageCtrl>
			{
				game,
				pause,
				moves,
				settings
			};
		}

		private void SetAside(UIPageCtrl uiPageCtrl, Side side)
		{
			uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMax = side == Side.Right ? _outRight : _outLeft;
			uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMin = side == Side.Right ? _outRight : _outLeft;
		}

		private void SetTo(UIPageCtrl uiPageCtrl)
		{
			uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
			uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
			_currentUIPageCtrl = uiPageCtrl;
		}

		private void SetAsideAll(Side side)
		{
			foreach (var item in _allPages)
				SetAside(item, side);
		}

		public void EnqueueTransitionTo(UIPageCtrl enteringPageCtrl, bool pauseGame)
		{
			if (debug)
				Debug.Log(LogTag + "Enqueuing transition to " + enteringPageCtrl.name);

			// The pause state changes as soon as the transition is queued, before the page starts
			// to slide.
			PauseGame(pauseGame);
			_transitionToQueue.Enqueue(enteringPageCtrl);
		}

		public void DequeueTransitionTo()
		{
			var enteringPageCtrl = _transitionToQueue.Dequeue();

			// A queued target that is already the current page is discarded without animating.
			if (enteringPageCtrl == _currentUIPageCtrl)
				return;

			if (debug)
				Debug.Log(LogTag + "Transition from " +
						  _currentUIPageCtrl.gameObject.name + " to " + enteringPageCtrl.gameObject.name + " started");


			// The entering page is first snapped to enterSide; the two coroutines below then move
			// it to zero offsets and the current page out to exitSide at the same time.
			SetAside(enteringPageCtrl, enterSide);

			StartCoroutine(PerformTransition(enteringPageCtrl, Vector2.zero,
				(uiPageCtrl) =>
				{
					// The current page changes only after the entering slide ends, so input
					// handled in Update during the slide still sees the previous page.
					_currentUIPageCtrl = uiPageCtrl;
					if (debug)
						Debug.Log(LogTag + "Transition completed");
				}));

			StartCoroutine(PerformTransition(_currentUIPageCtrl, exitSide == Side.Left ? _outLeft : _outRight));
		}

		/// <summary>
		/// Reads the page's current offsets and interpolates both toward the target with the eased
		/// value that Curves.Animate passes over transitionDuration. The callback runs before the
		/// counter is decremented, so the new current page is set before another transition can
		/// start.
		/// </summary>
		private IEnumerator PerformTransition(UIPageCtrl uiPageCtrl, Vector2 to, System.Action<UIPageCtrl> callback = null)
		{
			_runningCoroutines++;

			var fromMin =
				uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMin;

			var fromMax =
				uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMax;
			yield return Curves.Animate(0, transitionDuration, Curves.EaseInOutQuad, t =>
			{
				uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.Lerp(fromMax, to, t);
				uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.Lerp(fromMin, to, t);
			});

			if (callback != null)
				callback(uiPageCtrl);

			_runningCoroutines--;
		}

		public void OnPauseResumeClick()
		{
			EnqueueTransitionTo(game, false);
			_eventSystem.SetSelectedGameObject(gameFirstSelected);
		}

		public void OnPauseRestartClick()
		{
		}

		public void OnPauseMovesListClick()
		{
			EnqueueTransitionTo(moves, true);
			_eventSystem.SetSelectedGameObject(movesFirstSelected);
		}

		public void OnPauseSettingsClick()
		{
			EnqueueTransitionTo(settings, true);
			_eventSystem.SetSelectedGameObject(settingsFirstSelected);
		}

		public void OnPauseExitClick()
		{
		}

		private void PauseGame(bool pauseGame)
		{
			if (pauseGame)
			{
				// Pausing asks SlowMotionManager for a slowDownFactor of zero with automatic
				// stopping off, so it lasts until Disable is called when returning to the game.
				SlowMotionData pauseData = new SlowMotionData
				{
					autoStop = false,
					delay = 0,
					duration = 1,
					overrideProfile = null,
					profileFadeTime = 0,
					showScreenEffect = false,
					slowDownFactor = 0f,
					useSafeAutoStop = false
				};
				SlowMotionManager.Instance.Enable(pauseData, null);
			}
			else
			{
				SlowMotionManager.Instance.Disable(false);
			}
		}

		public enum Side
		{
			Right,
			Left
		}
	}
}
