/*
 * Looks up prompt indicators among its children by name and shows or hides them after a delay. On
 * anything other than a joystick the name gets a "_PC" suffix, so keyboard and pad variants are
 * separate child objects. ShowPrompt places the prompt when it is not already showing, stops it at
 * once when hiding, then starts a coroutine that shows or stops that same prompt once the delay
 * has passed. StopAllAnimations works on the list of prompts collected in Awake.
 */
using System;
using System.Collections;
using Rewired;
using UnityEngine;

namespace ZalveLor
{
	public class UIPromptsManager : BaseBehaviour
	{
		private UIPromptIndicatorCtrl[] _prompts;
		private UIPromptIndicatorCtrl _currentPrompt;
		private Animator _currentAnimator;
		private Coroutine _delayer;

		private void Awake()
		{
			// With the default arguments, GetComponentsInChildren skips inactive objects, so
			// prompts inactive at Awake are left out of StopAllAnimations.
			_prompts = GetComponentsInChildren<UIPromptIndicatorCtrl>();
		}

		public UIPromptIndicatorCtrl GetPrompt(string promptName)
		{
			// With a keyboard controller, a prompt name such as "Jump" is looked up as the child
			// "Jump_PC".
			var transform = this.transform.Find(name: CreatePromptName(promptName));

			// Throws instead of returning null; the message shows the name without the "_PC"
			// suffix.
			if (transform == null)
				throw new NullReferenceException(LogTag + "Transform with name " + promptName + " not found");

			var uiPromptIndicatorCtrl = transform.GetComponent<UIPromptIndicatorCtrl>();

			if (uiPromptIndicatorCtrl == null)
				throw new NullReferenceException(LogTag + "Chosen transform does not have a prompt component");

			return uiPromptIndicatorCtrl;
		}

		public void StopAllAnimations()
		{
			foreach (var prompt in _prompts)
			{
				prompt.StopAnimation();
			}
		}

		public UIPromptIndicatorCtrl ShowPrompt(string promptName, bool show, float delay, bool delayRealTime, Vector2 offset, bool followFacing, EntityCtrl targetEntity)
		{
			_currentPrompt = GetPrompt(promptName);
			_currentPrompt = _currentPrompt.GetComponent<UIPromptIndicatorCtrl>();

			if (show)
			{
				// The offset, facing flag and target are overwritten only when the prompt is not
				// already visible, so a showing prompt keeps its placement.
				if (!_currentPrompt.showing)
				{
					_currentPrompt.offset = offset;
					_currentPrompt.followFacing = followFacing;
					_currentPrompt.target = targetEntity;
				}
			}
			else
			{
				// Hiding stops the prompt at once, and the delayed coroutine stops it again once
				// the delay ends.
				_currentPrompt.StopAnimation();
			}

			_currentAnimator = _currentPrompt.GetComponent<Animator>();

			// Without an Animator the method returns null and starts no delayed show or hide,
			// although the placement above has already been applied.
			if (_currentAnimator == null)
			{
				Debug.LogError(LogTag + "animator not found, you dick!");
				return null;
			}

			// Each delay acts on the prompt it was started for, even if a newer one is shown meanwhile.
			_delayer = StartCoroutine(DelayPrompt(_currentPrompt, delay, delayRealTime, show));

			return _currentPrompt;
		}

		private string CreatePromptName(string currentName)
		{
			if (InputIconsManager.Instance.CurrentControllerType == ControllerType.Joystick)
				return currentName;

			return currentName + "_PC";
		}

		private IEnumerator DelayPrompt(UIPromptIndicatorCtrl prompt, float delay, bool delayRealTime, bool show)
		{
			// WaitForSeconds uses scaled time, so with Time.timeScale at zero only the real-time
			// branch ever completes.
			if (delayRealTime)
				yield return new WaitForSecondsRealtime(delay);
			else
				yield return new WaitForSeconds(delay);

			if (show)
			{
				// A prompt that is already showing is not restarted.
				if (!prompt.showing)
					prompt.PlayAnimation(false);
			}
			else
			{
				prompt.StopAnimation();
			}
		}
	}
}
