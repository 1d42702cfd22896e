/*
 * PlayMaker action that asks the scene's UIPromptsManager to show a named prompt above a target
 * player, passing the offset, facing, delay and show settings, and keeps the returned indicator.
 * OnEnter finishes early when the prompt name is empty or the target or manager cannot be found.
 * On exit the indicator's animation is stopped when disableOnExit is set.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using ProBuilder2.Common;

namespace ZalveLor
{
	public class ShowPrompt : PlayerStateAction
	{
		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault targetPlayer;
		public FsmVector2 offset;
		public FsmBool followFacing;
		public FsmString prompt;
		public FsmBool disableOnExit;

		public FsmFloat delay = 0f;
		public FsmBool delayRealTime = false;
		public FsmBool show = true;

		private Animator _animator;
		private UIPromptIndicatorCtrl _promptIndicator;
		private GameObject _targetPlayer;
		private PlayerController _targetPlayerController;
		private Coroutine _delayer;
		private UIPromptsManager _promptsManager;
		private UIPromptIndicatorCtrl _currentPrompt;

		public override void OnEnter()
		{
			if (string.IsNullOrEmpty(this.prompt.Value)) {
				Debug.Log(LogTag + "Show prompt cannot execute with empty name.");
				base.Finish();
				return;
			}

			this._targetPlayer = base.Fsm.GetOwnerDefaultTarget(this.targetPlayer);
			if (this._targetPlayer == null)
			{
				base.Finish();
				return;
			}

			this._targetPlayerController = this._targetPlayer.GetComponent<PlayerController>();

			this._promptsManager = GameObject.FindObjectOfType<UIPromptsManager>();
			if (this._promptsManager == null)
			{
				base.Finish();
				return;
			}


			// On success OnEnter does not call Finish, so the action stays active until the state
			// exits and OnExit can stop the prompt.
			this._currentPrompt = this
				._promptsManager
				.ShowPrompt(
					this.prompt.Value, 
					this.show.Value,
					this.delay.Value,
					this.delayRealTime.Value,
					this.offset.Value,
					this.followFacing.Value,
					this._targetPlayerController
				);
		}

		public override void OnExit()
		{
			// Stopping needs both the indicator and the manager to have been found.
			if (this._currentPrompt == null || this._promptsManager == null) {
				return;
			}

			if (this.disableOnExit.Value) {
				this._currentPrompt.StopAnimation();				
			}
		}

		/// <summary>
		/// Waits for delay, then plays the indicator if show is set and it is not already showing,
		/// or stops it otherwise, and finishes the action.
		/// </summary>
		private IEnumerator DelayPrompt()
		{
			if (this.delayRealTime.Value)
			{
				yield return new WaitForSeconds(this.delay.Value);
			}
			else
			{
				yield return new WaitForSecondsRealtime(this.delay.Value);
			}
			if (this.show.Value)
			{
				if (!this._promptIndicator.showing)
				{
					this._promptIndicator.PlayAnimation(false);
				}
			}
			else
			{
				this._promptIndicator.StopAnimation();
			}
			base.Finish();
		}

		/// <summary>
		/// Returns the name unchanged for a joystick and with "_PC" appended for any other
		/// controller type, e.g. "Jump" becomes "Jump_PC" on keyboard.
		/// </summary>
		private string CreatePromptName(string currentName)
		{
			return currentName + (
				InputIconsManager.Instance.CurrentControllerType == Rewired.ControllerType.Joystick 
					? "" 
					: "_PC"
			);
		}
	}
}
