/*
 * Counts horizontal-move taps toward a goal while the state is active, sending struggleEvent for
 * each counted tap and releaseEvent once the goal is reached. OnEnter subscribes checkInput to the
 * input controller's Input event and also checks once right away. OnExit unsubscribes. Only a tap
 * stamped at or after the entry time counts, and it is popped so the same tap is not counted
 * twice.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class StruggleListener : PlayerStateAction
{
	public FsmInt struggleCounter;
	public FsmInt struggleGoal;
	public FsmEvent releaseEvent;
	public FsmEvent struggleEvent;

	private float startTime;
	protected BaseInputController inputCtrl;

	public override void Reset() {
		struggleCounter = null;
		struggleGoal = 0;
		releaseEvent = null;
		struggleEvent = null;
	}

	public override void OnEnter()
	{
		inputCtrl = playerCtrl.GetComponent<BaseInputController>();
		// Taps buffered before this moment fail the time test below and are never counted.
		startTime = Time.time;
		inputCtrl.Input += onInput;
		checkInput();
	}

	public override void OnExit()
	{
		inputCtrl.Input -= onInput;
	}

	private void onInput(InputEntry inputEntry)
	{
		checkInput();
	}

	private void checkInput()
	{
		var inputs = inputCtrl.peekInputs(1, InputEntry.Type.Tap);
		InputEntry ie = inputs.SingleOrDefault();
		if (ie != null)
		{
			bool correctInput = ie.inputName == InputManager.InputAction.MoveHorizontal.ToString();
			bool correctType = ie.type == InputEntry.Type.Tap;
			bool notPast = ie.time < startTime;

			if (correctInput && correctType && !notPast)
			{
				inputCtrl.popInput(InputEntry.Type.Tap);
				struggleCounter.Value++;
				// The test is >=, so with a goal of 3 and the counter at 2, the next counted tap
				// releases; a goal of 0 releases on the first counted tap.
				if (struggleCounter.Value >= struggleGoal.Value) {
					Fsm.Event(releaseEvent);
					Finish();
					inputCtrl.Input -= onInput;
				} else
				{
					Fsm.Event(struggleEvent);
				}
			}
		}
	}

}
