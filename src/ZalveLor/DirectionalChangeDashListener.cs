/*
 * Two listeners send an event when the stick points against the player's facing. The dash listener
 * also needs the stick near neutral on entry. The other needs the change inside a time window with
 * Tech not held, and optionally a fresh press; it can delay the event with a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;

namespace ZalveLor {
public class DirectionalChangeDashListener : PlayerStateAction
{
	public FsmEvent targetEvent;
	private bool _wasNotPressed;
	private float _startHorizontal;

	public override void OnEnter()
	{
		_startHorizontal = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
		CheckInput();
	}

	public override void OnUpdate()
	{
		CheckInput();
	}

	private void CheckInput()
	{
		float horizontalInput = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
		InputFacingCompareResult currSituation;
		Utilities.FacingAndInputCoincide(playerCtrl, horizontalInput, out currSituation);
		
		// Entry input at most 0.2 counts as neutral, and the new push must exceed 0.3. For
		// example, 0.1 on entry followed by 0.5 judged Differ sends the event.
		bool wasNotMovingAtAll = Mathf.Abs(_startHorizontal) <= 0.2f;

		bool changed = currSituation == InputFacingCompareResult.Differ;
		bool isAtLeastSemiMoving = Mathf.Abs(horizontalInput) > 0.3f;

		if (wasNotMovingAtAll && changed && isAtLeastSemiMoving)
		{
			// The event is sent on every check where these conditions hold.
			Fsm.Event(targetEvent);
		}
	}
}

public class DirectionalChangeListener : PlayerStateAction
{
	public FsmFloat fromTime;
	public FsmFloat toTime;
	public FsmFloat executionDelay;
	public FsmEvent eventIfChange;
	public FsmBool requireInputPressed;
	public InputManager.InputAction requiredAction;

	private float _startTime;

	public override void OnEnter()
	{
		_startTime = Utilities.GetCurrentGameTime();
		CheckDirectionalChange();
	}

	public override void OnUpdate()
	{
		CheckDirectionalChange();
	}

	private void CheckDirectionalChange()
	{
		float horizontalInput = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
		InputFacingCompareResult currSituation;
		Utilities.FacingAndInputCoincide(playerCtrl, horizontalInput, out currSituation);
		
		// Seconds since entry in game time. Both window ends are inclusive.
		float time = Utilities.GetElapsedTimeSince(_startTime);
		bool isTooEarly = time < fromTime.Value;
		bool isTooLate = time > toTime.Value;
		bool withinTimeFrame = !isTooEarly && !isTooLate;

		// Any positive Tech reading blocks the change.
		bool allowedTechPress = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Tech) > 0;
		
		bool changed = currSituation == InputFacingCompareResult.Differ;
		bool allowedNoPress = !allowedTechPress;

		var allowedInputPress = true;

		if (requireInputPressed.Value)
		{
			allowedInputPress = playerCtrl.inputCtrl.getInputDown(requiredAction);
		}
		
		if (withinTimeFrame && changed && allowedNoPress && allowedInputPress)
		{
			// A delay of 0.001 or less counts as none.
			if (executionDelay.Value > 0.001f)
			{
				StartCoroutine(ExecuteWithDelay(time));
			}
			else
			{
				Fsm.Event(eventIfChange);
			}
		}
	}

	private IEnumerator ExecuteWithDelay(float elapsedSinceStateStart)
	{
		// The delay counts from state entry. With executionDelay 0.3 and a change at 0.1 s, it
		// waits 0.2 s; a change at 0.4 s clamps to zero and fires at once.
		float toWait = Mathf.Clamp(executionDelay.Value - elapsedSinceStateStart, 0, float.PositiveInfinity);

		if (toWait <= 0)
		{
			Fsm.Event(eventIfChange);
			yield break;
		}

		yield return new WaitForSeconds(toWait);
		Fsm.Event(eventIfChange);
	}
}
}
