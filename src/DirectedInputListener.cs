/*
 * Accepts one buffered input only when the stick also points in a chosen direction relative to the
 * player's facing and the input arrives within a time window measured from state entry. A match
 * pops the input and either sends the event at once or, with waitAnimationEnd, holds it until
 * animation progress reaches exitTime or the animation completes. Checks run on entry when
 * fromTime is zero or less, and on each controller input event.
 */
using UnityEngine;
using System.Linq;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DirectedInputListener : PlayerStateAction {
	public enum Direction {
		Up,
		Down,
		Front,
		Back
	}

	protected BaseInputController inputCtrl;
	public InputManager.InputAction input;
	public InputEntry.Type inputType;
	public bool listenPreviousDirection = true;

	private float DirectionValue
	{
		get {
			bool horiz = direction == Direction.Front || direction == Direction.Back;
			bool inverted = direction == Direction.Front || direction == Direction.Up;
			
			float value = inputCtrl.getInput(horiz ? InputManager.InputAction.MoveHorizontal : InputManager.InputAction.MoveVertical);
			float sign = inverted ? 1 : -1;
			// Front and Back follow facing: facing left with horizontal -0.8 gives Front 0.8 and
			// Back -0.8. Up and Down use the raw vertical sign.
			if(horiz && !playerCtrl.facingRight) sign = -sign;

			return value * sign;
		}
	}

	public Direction direction;
	public FsmFloat fromTime;
	public FsmFloat toTime;
	public bool fromTimeAbs;
	public bool toTimeAbs;
	public FsmEvent inputEvent;
	
	public FsmBool waitAnimationEnd;
	public FsmFloat exitTime;
	public bool exitTimeAbs;

	private float startTime;

	private bool inputOk;
	private bool eventTriggered;

	private float _prevDirectionValue;

	public override void Reset()
	{
		inputType = InputEntry.Type.Tap;
		
		direction = Direction.Front;
		fromTime = 0;
		toTime = 0;
		
		toTimeAbs = true;
		fromTimeAbs = true;
		
		inputEvent = null;
		
		waitAnimationEnd = true;
		exitTime = 1;
		exitTimeAbs = false;
	}
	
	public override void OnEnter()
	{
		inputCtrl = playerCtrl.GetComponent<BaseInputController>();
		startTime = Time.time;
		
		inputOk = false;
		eventTriggered = false;

		// Seeded here so that, when listenPreviousDirection is off, a stick already held on entry
		// does not count as a fresh push.
		_prevDirectionValue = DirectionValue;
		inputCtrl.Input += onInput;
		animationCtrl.AnimationComplete += onAnimationComplete;

		if(fromTime.Value <= 0){
			checkInput();
		}
	}
	
	public override void OnExit(){
		inputCtrl.Input -= onInput;
		animationCtrl.AnimationComplete -= onAnimationComplete;
	}
	
	public override void OnUpdate(){
		if(waitAnimationEnd.Value && inputOk && !eventTriggered){
			// Progress is time over endTime, so exitTime 1 waits for the full length.
			float elapsedNormalized = animationCtrl.time / animationCtrl.endTime;
			if(elapsedNormalized >= exitTime.Value){
				triggerEvent();
			}
		}
	}
	
	private void onAnimationComplete(){
		if(waitAnimationEnd.Value && inputOk && !eventTriggered){
			triggerEvent();
		}
	}
	
	private void onInput(InputEntry inputEntry){
		checkInput();
	}

	private void checkInput(){
		if(inputOk) return;
		
		float directionValue = DirectionValue;
		// Edge check against the last reading: 0.3 then 0.7 passes, but 0.7 then 0.9 does not.
		bool directionalCheck = _prevDirectionValue < 0.5f && directionValue >= 0.5f;
		_prevDirectionValue = directionValue;

		if (listenPreviousDirection){
			// Level check instead: any reading of 0.5 or more passes.
			directionalCheck = directionValue >= 0.5f;
		}

		if(!directionalCheck){
			return;
		}
		
		var actions = inputCtrl.peekInputs(1, inputType);
		var action = actions.SingleOrDefault();

		if(action != null){
			bool nameOk = action.inputName == input.ToString();
			bool typeOk = action.type == inputType;
			// Entering at 10.0 with an input at 10.25, fromTime 0.1 and toTime 0.3 gives 0.25,
			// which is inside the window.
			float elapsed = action.time-startTime;
			bool earlyInput = elapsed < fromTime.Value;
			bool lateInput = elapsed > toTime.Value;
			
			if(nameOk && typeOk && !earlyInput && !lateInput){
				inputCtrl.popInput(inputType);
				if(!waitAnimationEnd.Value){
					Fsm.Event(inputEvent);
					Finish();
				}
				inputOk = true;
			} else if(lateInput){
				Finish();
			}
		}
	}
	
	private void triggerEvent(){
		Fsm.Event(inputEvent);
		eventTriggered = true;
		Finish();
	}
}
