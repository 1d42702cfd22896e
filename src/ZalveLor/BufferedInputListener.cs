/*
 * Waits for positive input on one action and sends inputEvent, either at once or, with
 * waitAnimationEnd set, when the animation completes. OnEnter finds the BaseInputController on the
 * player, clears the flags, checks input and subscribes to AnimationComplete; OnExit unsubscribes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class BufferedInputListener : PlayerStateAction
	{
		public InputManager.InputAction input;
		public FsmEvent inputEvent;
		public FsmBool waitAnimationEnd;
		
		private bool _inputOk;
		private bool _eventTriggered;
		protected BaseInputController inputCtrl;

		public override void Reset()
		{
			inputEvent = null;
			waitAnimationEnd = true;
		}

		public override void OnEnter()
		{
			inputCtrl = playerCtrl.GetComponent<BaseInputController>();
			_inputOk = false;
			_eventTriggered = false;
			
			CheckInput();
			animationCtrl.AnimationComplete += OnAnimationComplete;
		}

		public override void OnExit()
		{
			animationCtrl.AnimationComplete -= OnAnimationComplete;
		}

		public override void OnUpdate()
		{
			CheckInput();
		}

		private void OnAnimationComplete()
		{
			// Completion does nothing unless input was seen earlier in the state, and
			// _eventTriggered keeps the event from being sent twice.
			if (waitAnimationEnd.Value && _inputOk && !_eventTriggered)
			{
				TriggerEvent();
			}
		}

		private void CheckInput()
		{
			// Any positive input is accepted; it fires at once unless waitAnimationEnd defers it
			// to the animation's end.
			if (inputCtrl.getInput(input) > 0f)
			{
				// Once set, the flag stays true, so a brief press before the animation ends is
				// enough.
				_inputOk = true;
				if (!waitAnimationEnd.Value)
				{
					TriggerEvent();
					Finish();
				}
			}
		}

		private void TriggerEvent ()
		{
			Fsm.Event(inputEvent);
			_eventTriggered = true;
			Finish();
		}
	}
}
