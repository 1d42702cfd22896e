/*
 * Drives the tutorial UI from TutorialManager events, and hides the tutorial panel when
 * StoryManager reports the player entering a level area. StepInit blocks the menu and fills the
 * move name and description in upper case. StepBegun shows the step's pad buttons and the move
 * panel, and StepEnded allows the menu again, stops every prompt and hides the pad buttons and
 * move panel. Received step input stops all prompts at once and again 0.8 real-time seconds later,
 * and the tutorial's end stops every recorded prompt and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
	public class UITutorialManager : BaseBehaviour
	{
		public GameObject tutorialPanel;
		public GameObject movePanel;
		public Text moveText;
		public Text moveDescription;


		private TutorialManager _tutorialManager;
		private StoryManager _storyManager;
		private UIPromptsManager _promptsManager;
		private UIPromptIndicatorCtrl _currentPrompt;
		private TutorialPadCtrl _padCtrl;
		private readonly List<UIPromptIndicatorCtrl> _previousPrompts = new List<UIPromptIndicatorCtrl>();

		/// <summary>
		/// Each lookup must find an object in the scene, because OnEnable subscribes to the story
		/// and tutorial managers without null checks.
		/// </summary>
		private void Awake()
		{
			_tutorialManager = FindObjectOfType<TutorialManager>();
			_storyManager = FindObjectOfType<StoryManager>();
			_promptsManager = FindObjectOfType<UIPromptsManager>();
			_padCtrl = FindObjectOfType<TutorialPadCtrl>();
			// The move panel stays hidden until a step begins.
			movePanel.SetActive(false);
		}

		private void OnEnable()
		{
			_storyManager.PlayerEnteredLevelArea += OnPlayerEnteredLevelArea;
			_tutorialManager.StepInit += OnStepInit;
			_tutorialManager.StepBegun += OnStepBegun;
			_tutorialManager.StepEnded += OnStepEnded;
			_tutorialManager.TutorialEnded += OnTutorialEnded;
			_tutorialManager.StepInputReceived += OnStepInputReceived;
		}

		private void OnDisable()
		{
			_storyManager.PlayerEnteredLevelArea -= OnPlayerEnteredLevelArea;
			_tutorialManager.StepInit -= OnStepInit;
			_tutorialManager.StepBegun -= OnStepBegun;
			_tutorialManager.StepEnded -= OnStepEnded;
			_tutorialManager.TutorialEnded -= OnTutorialEnded;
			_tutorialManager.StepInputReceived -= OnStepInputReceived;
		}

		private IEnumerator InvokeLatePromptDisable()
		{
			// The second stop, in real time, also catches any prompt that starts playing during
			// this window, such as one whose ShowPrompt delay has just run out.
			yield return new WaitForSecondsRealtime(0.8f);
			_promptsManager.StopAllAnimations();
		}

		private void OnPlayerEnteredLevelArea(PlayerEnteredAreaEventArgs e)
		{
			tutorialPanel.SetActive(false);
		}

		private void OnStepInputReceived(object sender, TutorialEventArgs e)
		{
			if (debug)
				Debug.Log(LogTag + "Step input received: " + e.step.move);

			_promptsManager.StopAllAnimations();
			StartCoroutine(InvokeLatePromptDisable());
		}

		private void OnTutorialEnded(object sender, TutorialEventArgs e)
		{
			if (debug)
				Debug.Log(LogTag + "Tutorial Ended");


			foreach (var currentPrompt in _previousPrompts)
				currentPrompt.StopAnimation();


			tutorialPanel.SetActive(false);
		}

		private void OnStepEnded(object sender, TutorialEventArgs e)
		{
			// The menu stays blocked from StepInit until this step ends.
			MenuNavigationManager.Instance.canShowMenu = true;
			_promptsManager.StopAllAnimations();
			_padCtrl.HideAllButtons();
			movePanel.SetActive(false);
		}

		private void OnStepInit(object sender, TutorialEventArgs e)
		{
			MenuNavigationManager.Instance.canShowMenu = false;
			moveText.text = e.step.uiName.ToUpper();
			moveDescription.text = e.step.uiText.ToUpper();
		}

		private void OnStepBegun(object sender, TutorialEventArgs e)
		{
			// The step's buttonIds are copied into a list for the pad controller.
			_padCtrl.ShowKeys(e.step.buttonIds.ToList());

			movePanel.SetActive(true);
		}

		/// <summary>
		/// Stops every prompt, plays the one named by the step and records it. The record is only
		/// appended to, so the same prompt can appear more than once, and OnTutorialEnded stops
		/// each entry.
		/// </summary>
		private void PlayCurrentAnimation(TutorialEventArgs e)
		{
			if (debug)
				Debug.Log(LogTag + "play current animation");

			_promptsManager.StopAllAnimations();

			_currentPrompt = GetCurrentPrompt(e.step.promptName);

			_currentPrompt.PlayAnimation(false);

			_previousPrompts.Add(_currentPrompt);
		}

		private UIPromptIndicatorCtrl GetCurrentPrompt(string promptName)
		{
			// The raw name is used here with no "_PC" suffix, unlike UIPromptsManager.GetPrompt,
			// and Find searches only direct children or a slash-separated path.
			var currentPromptTransform = _promptsManager.transform.Find(promptName);

			if (currentPromptTransform == null)
				throw new System.NullReferenceException("Current prompt was triggered with a wrong transform name. Maybe this actionhasn't been updated after the action editor change, go change it.");

			var animatedIndicator = currentPromptTransform.GetComponent<UIPromptIndicatorCtrl>();

			if (!animatedIndicator.showing)
			{
				// A prompt that is not showing is placed 1.2 units above its target and mirrored
				// with its facing; a prompt that is showing keeps its settings.
				animatedIndicator.offset = new Vector3(0, 1.2f, 0);
				animatedIndicator.followFacing = true;
			}


			return animatedIndicator;
		}
	}
}
