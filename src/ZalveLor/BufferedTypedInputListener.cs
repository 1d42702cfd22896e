/*
 * Waits for input on one action that matches an axis direction: any nonzero value, a negative one,
 * a positive one or zero. The first matching reading is latched. The event is then sent at once,
 * or on AnimationComplete when waitAnimationEnd is set. OnExit unsubscribes from
 * AnimationComplete.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class BufferedTypedInputListener : PlayerStateAction
	{
		public InputManager.InputAction input;
		public FsmEvent inputEvent;
		public InputListener.AxisDirection direction;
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
			// _eventTriggered keeps the completion callback from sending the event a second time.
			if (waitAnimationEnd.Value && _inputOk && !_eventTriggered)
			{
				TriggerEvent();
			}
		}

		private void CheckInput()
		{
			// Checks stop after the first match, so later input cannot clear the latch.
			if (_inputOk) return;
			
			float activeInputValue = inputCtrl.getInput(input);
			// Example: Negative accepts -0.5 but not 0.5. Null accepts 0, so with no input held it
			// is satisfied on entry.
			bool inputMeetsConditions =
				direction == InputListener.AxisDirection.Both && activeInputValue != 0 ||
				direction == InputListener.AxisDirection.Negative && activeInputValue < 0 ||
				direction == InputListener.AxisDirection.Positive && activeInputValue > 0 ||
				direction == InputListener.AxisDirection.Null && activeInputValue == 0;
			
			if (inputMeetsConditions)
			{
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
