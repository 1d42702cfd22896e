/*
 * Reads the player's jump, tech and vertical input on entry and on every update. Jump held with
 * the vertical axis above 0.3 sends uppercutEvent. Tech held with the axis below -0.3 arms a short
 * charge, which counts down while the axis stays under 0.3.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class NorrisListener : PlayerStateAction
{
	public FsmEvent uppercutEvent;
	public FsmFloat fromTime;
	public FsmFloat toTime;

	private bool charged;
	private float chargeTime;
	protected BaseInputController inputCtrl;

	public override void Reset()
	{
		fromTime = 0.0f;
		toTime = 1.0f;
	}

	public override void OnEnter()
	{
		charged = false;
		chargeTime = 0;
		inputCtrl = playerCtrl.GetComponent<BaseInputController>();
		// Checking on entry catches input that is already held in the frame the state starts.
		checkInput ();
	}

	public override void OnUpdate()
	{
		checkInput ();
	}

	void checkInput() {
		var jumpInput = inputCtrl.getInput (InputManager.InputAction.Jump) > 0;
		var techInput = inputCtrl.getInput (InputManager.InputAction.Tech) > 0;
		var yAxis = inputCtrl.getInput(InputManager.InputAction.MoveVertical);
		var animTime = animationCtrl.normalizedTime;
		var lessThanThreshold = animTime < fromTime.Value;
		var greaterThanThreshold = animTime > toTime.Value;

		if(jumpInput && yAxis > 0.3f) {
			Fsm.Event (uppercutEvent);
		} else if (techInput && yAxis < -0.3f ) {
			charged = true;
			// While tech and down stay held, this branch keeps resetting the charge to 0.1
			// seconds. After that, about six frames at 60 fps with the axis under 0.3 clear it.
			chargeTime = 0.1f;
		} else if (charged && yAxis < 0.3f) {
			chargeTime -= Time.deltaTime;
			if (chargeTime <= 0) {
				charged = false;
				chargeTime = 0;
			}
		}
	}
}
