/*
 * Queues a single press of one virtual input and then finishes. The delay is measured against the
 * animation's absolute time, against its normalized time when abs is off, or against time counted
 * since entry when fromAnimationStart is off.
 */
using HutongGames.PlayMaker;

using UnityEngine;

[ActionCategory("ZalveLor")]
public class AIVirtualInput : PlayerStateAction
{
	public InputManager.InputAction input;
	public InputEntry.Type inputType;
	public FsmFloat delay;
	public FsmBool fromAnimationStart;
	public FsmBool abs;

	private VirtualInputController inputCtrl;

	float time;

	override public void Reset()
	{
		delay = 0;
		fromAnimationStart = true;
		abs = true;
	}

	override public void OnEnter()
	{
		// A delay of exactly 0 presses on entry, whatever the timing mode.
		if (delay.Value == 0)
		{
			doInput ();
			return;
		}

		time = 0;
	}

	override public void OnUpdate() {
		if (fromAnimationStart.Value) {
			if (abs.Value) {
				if (animationCtrl.time >= delay.Value)
				{
					doInput ();
				}
			} else {
				if (animationCtrl.normalizedTime >= delay.Value) {
					doInput ();
				}
			}
		} else {
			if (time >= delay.Value)
			{
				doInput ();
			}

			// Time is added after the check, so the press lands on the first update whose
			// accumulated time has already reached the delay.
			time += Time.deltaTime;
		}
	}

	void doInput()
	{
		inputCtrl = playerCtrl.GetComponent<VirtualInputController>();
		inputCtrl.setInputEntry(new InputEntry { value = 1f, inputName = input.ToString(), type = inputType });
		Finish ();
	}
}
