/*
 * Turns the release of one input action into FSM events, either from the input controller's event
 * stream or by polling every frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class ReleaseInputListener : PlayerStateAction {
	public InputManager.InputAction input;
	public FsmEvent beforeEvent;
	public FsmEvent afterEvent;
	public FsmFloat threshold;

	public FsmBool usePolling;
	public FsmEvent pollReleaseEvent;
	
	protected BaseInputController inputCtrl;
	private float _startTime;
	private bool _canSendEvent;

	public override void OnEnter () {
		_canSendEvent = true;
		inputCtrl = playerCtrl.GetComponent<BaseInputController>();

		// usePolling must keep the same value from entry to exit, or the subscription is not
		// removed.
		if (!usePolling.Value) {
			inputCtrl.Input += OnInput;
		}
	}
	
	public override void OnExit () {
		if (!usePolling.Value) {
			inputCtrl.Input -= OnInput;
		}
	}

	public override void OnUpdate() {
		// _canSendEvent limits polling to one pollReleaseEvent per entry.
		if (usePolling.Value && InputManager.GetInputUp(playerCtrl.SpecificInputCtrl.inputSource, input) && _canSendEvent) {
			Fsm.Event(pollReleaseEvent);
			Finish();
			_canSendEvent = false;
		}
	}

	private void OnInput(InputEntry inputEntry) {
		if (inputEntry.type == InputEntry.Type.Down && inputEntry.inputName == input.ToString()) {
			_startTime = Time.time;
		}

		if (inputEntry.type == InputEntry.Type.Up && inputEntry.inputName == input.ToString()) {

			var endTime = Time.time;
			var elapsedTime = endTime - _startTime;

			// With threshold 0.3, a 0.2 s hold sends beforeEvent and a 0.5 s hold sends
			// afterEvent; this path does not finish the action.
			var event_ = elapsedTime <= threshold.Value ? beforeEvent : afterEvent;
			
			Fsm.Event(event_);
		}
	}
}
