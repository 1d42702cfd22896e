/*
 * Recognises a double tap on the horizontal axis as the sequence neutral, full, neutral, full in
 * one direction, and asks the player's DashCtrl to start a dash. Each step fills one result slot
 * and is gated by the flag the previous step set. Every recorded step restarts a 0.2 second
 * coroutine that clears the whole sequence if the next step is late. A change of facing also
 * clears it.
 */
using System.Collections;
using ZalveLor;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
public class DoubleTapDashCtrl : PlayerBehaviour {

	/// <summary>
	/// Absolute input at or below this counts as neutral and input above thresholdForValidVlaue
	/// counts as a full press, so values between 0.2 and 0.55 advance nothing.
	/// </summary>
	public float thresholdForNullValue = 0.2f;
	public float thresholdForValidVlaue = 0.55f;

	public struct InputResult
	{
		public bool done;
		public float value;
	}

	InputResult[] _results;
	int _currentResultIndex;

	ObservableValue<bool> _can0;
	ObservableValue<bool> _can1;
	ObservableValue<bool> _can2;
	ObservableValue<bool> _can3;
	ObservableValue<bool> _allDone;
	
	Coroutine _resultsResetter;

	void Awake () {
		_results = new InputResult[] {
			new InputResult{ done = false, value = 0f },
			new InputResult{ done = false, value = 0f },
			new InputResult{ done = false, value = 0f },
			new InputResult{ done = false, value = 0f }
		};
		_currentResultIndex = 0;

		_can0 = new ObservableValue<bool>(true);
		_can1 = new ObservableValue<bool>(false);
		_can2 = new ObservableValue<bool>(false);
		_can3 = new ObservableValue<bool>(false);
		_allDone = new ObservableValue<bool>(false);
	}

	void OnEnable () {
		PlayerCtrl.FacingChanged += OnPlayerFacingChanged;
	}

	void OnDisable () {
		PlayerCtrl.FacingChanged -= OnPlayerFacingChanged;
	}

	void OnPlayerFacingChanged (object sender, System.EventArgs e) {
		ResetResults();
	}
	
	void Update () {
		CheckInput();
	}

	void CheckInput()
	{
		// Null
		float input = PlayerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
		// _can0 starts true and is never cleared, so step 0 is gated only by its done flag until
		// the next reset.
		if (Mathf.Abs(input) <= thresholdForNullValue && _can0.Value && !_results[0].done)
		{
			_results[0].value = 0f;
			_results[0].done = true;
			_can1.Value = true;
			if (_resultsResetter != null) {
				StopCoroutine(_resultsResetter);
				_resultsResetter = null;
			}
			// Restarting the timer gives each step 0.2 seconds from the one before it, not from
			// the start of the sequence.
			_resultsResetter = StartCoroutine(StartResettingResults());

		}
		// Pos
		if (Mathf.Abs(input) > thresholdForValidVlaue && _can1.Value && !_results[1].done)
		{
			// Only the sign is kept, so a full right press stores 1 and a full left press stores
			// -1.
			_results[1].value = 1f * Mathf.Sign(input);
			_results[1].done = true;
			_can2.Value = true;
			if (_resultsResetter != null) {
				StopCoroutine(_resultsResetter);
				_resultsResetter = null;
			}
			_resultsResetter = StartCoroutine(StartResettingResults());

		}
		// Null
		if (Mathf.Abs(input) <= thresholdForNullValue && _can2.Value && !_results[2].done)
		{
			_results[2].value = 0f;
			_results[2].done = true;
			_can3.Value = true;
			if (_resultsResetter != null) {
				StopCoroutine(_resultsResetter);
				_resultsResetter = null;
			}
			_resultsResetter = StartCoroutine(StartResettingResults());

		}
		// Pos
		if (Mathf.Abs(input) > thresholdForValidVlaue && _can3.Value && !_results[3].done)
		{
			_results[3].value = 1f * Mathf.Sign(input);
			_results[3].done = true;
			_allDone.Value = true;
			if (_resultsResetter != null) {
				StopCoroutine(_resultsResetter);
				_resultsResetter = null;
			}
			_resultsResetter = StartCoroutine(StartResettingResults());
		}

		if (_allDone.Value)
		{
			float in0 = _results[0].value;
			float in1 = _results[1].value;
			float in2 = _results[2].value;
			float in3 = _results[3].value;
			// Inputs 0, 1, 0, 1 dash right and 0, -1, 0, -1 dash left; a mixed 0, 1, 0, -1 matches
			// neither and is reset without a dash.
			bool checkDashRight = in0 == 0f && in1 == 1f && in2 == 0f && in3 == 1f;
			bool checkDashLeft = in0 == 0f && in1 == -1f && in2 == 0f && in3 == -1f;

			if (checkDashRight)
			{
				PlayerCtrl.DashCtrl.InvokeDashStartedEvent(DashCtrl.DashDirection.Right, DashCtrl.DashType.DoubleTap);
			}
			else if (checkDashLeft)
			{
				PlayerCtrl.DashCtrl.InvokeDashStartedEvent(DashCtrl.DashDirection.Left, DashCtrl.DashType.DoubleTap);
			}
			// Any complete sequence is cleared whether or not it produced a dash.
			ResetResults();
		}
	}

	IEnumerator StartResettingResults () {
		// A step arriving within 0.2 seconds of the last one stops this coroutine before it
		// resets.
		yield return new WaitForSeconds(0.2f);
		ResetResults();
	}

	void ResetResults () {
		for (int i = 0; i < _results.Length; i++)
		{
			_results[i].value = 0f;
			_results[i].done = false;	
		}

		_can1.Value = false;
		_can2.Value = false;
		_can3.Value = false;
		_allDone.Value = false;
	}
}
}
