/// <summary>
/// Watches buffered input for a gesture: a recent horizontal tap, followed by a horizontal press in
/// the same direction and a punch press. The action subscribes to the input controller's Input
/// event on entry and unsubscribes on exit. Each new input reruns checkInput, which also runs once
/// on entry when fromTime is 0 or less. On a match it pops the used entries, sends inputEvent and
/// finishes.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class ForwardChargeListener : PlayerStateAction
{
	private const float TAP_OFFSET = 0.2f;

	public HutongGames.PlayMaker.FsmEvent inputEvent;

	public HutongGames.PlayMaker.FsmFloat fromTime;

	protected BaseInputController inputCtrl;

	public override void Reset()
	{
		fromTime = 0f;
		inputEvent = null;
	}

	public override void OnEnter()
	{
		inputCtrl = playerCtrl.GetComponent<BaseInputController>();
		inputCtrl.Input += onInput;
		if (fromTime.Value <= 0f)
		{
			checkInput();
		}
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
		System.Collections.Generic.IEnumerable<InputEntry> taps = inputCtrl.peekInputs(1, InputEntry.Type.Tap);
		// This is null when no tap is buffered, and then nothing happens.
		InputEntry inputEntry = System.Linq.Enumerable.SingleOrDefault(taps);
		if (inputEntry != null)
		{
			bool isHorizontalTap = inputEntry.inputName == InputManager.InputAction.MoveHorizontal.ToString();
			// The tap counts only within TAP_OFFSET seconds.
			bool isRecentTap = UnityEngine.Time.time - inputEntry.time < TAP_OFFSET;
			if (isHorizontalTap && isRecentTap)
			{
				// Peeks up to two Down entries; both the horizontal press and the punch must be
				// newer than the tap.
				System.Collections.Generic.IEnumerable<InputEntry> presses = inputCtrl.peekInputs(2, InputEntry.Type.Down);
				InputEntry inputEntry2 = System.Linq.Enumerable.FirstOrDefault(presses, (InputEntry i) => i.inputName == InputManager.InputAction.MoveHorizontal.ToString() && i.time > inputEntry.time);
				InputEntry inputEntry3 = System.Linq.Enumerable.FirstOrDefault(presses, (InputEntry i) => i.inputName == InputManager.InputAction.Punch.ToString() && i.time > inputEntry.time);
				// The sign product checks direction: a tap value of -1 and a press value of -0.5
				// give 0.5, which is above 0, so they match. A 0 on either side fails.
				bool sameDirection = inputEntry2 != null && inputEntry2.value * inputEntry.value > 0f;
				if (sameDirection && inputEntry3 != null)
				{
					// Pops one tap and two Down entries, as many as were peeked, before sending
					// inputEvent.
					inputCtrl.popInput(InputEntry.Type.Tap);
					inputCtrl.popInput(InputEntry.Type.Down);
					inputCtrl.popInput(InputEntry.Type.Down);
					base.Fsm.Event(inputEvent);
					Finish();
				}
			}
		}
	}
}
