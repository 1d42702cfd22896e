/*
 * Buffers a press of one input action inside a time window after entry. When the input counts and
 * elapsed time lies in [fromTime, toTime], it sets storeResult to true, optionally stamps the game
 * time and finishes. ErrorCheck requires storeResult to be bound, and resetValueOnExit clears it
 * when the state exits.
 */
using System;
using HutongGames.PlayMaker;

namespace ZalveLor {
	public class BufferInputAction : PlayerStateAction {

		public InputManager.InputAction action;
		public FsmBool storeResult;
		public FsmFloat fromTime;
		public FsmFloat toTime;
		public FsmFloat storeTimeStamp;
		public Boolean useFloatInputCheck;
		public Boolean bothDirectionsAreValid;
		public Boolean resetValueOnExit;

		private float _startTime;

		public override void Reset()
		{
			storeResult = new FsmBool() { UseVariable = true };
			storeTimeStamp = new FsmFloat() { UseVariable = true };
		}
		
		public override string ErrorCheck()
		{
			if (storeResult.IsNone)
				return "Store Result variable must be set";
			return String.Empty;
		}
		
		public override void OnEnter()
		{
			_startTime = Utilities.GetCurrentGameTime();
			
		}

		public override void OnExit()
		{
			if (resetValueOnExit)
				storeResult.Value = false;
		}

		public override void OnUpdate()
		{
			// In float mode with both directions allowed, any nonzero value counts; in float mode
			// alone, only positive values count; otherwise a press-down is required.
			bool inputOk = useFloatInputCheck ?
				bothDirectionsAreValid ? playerCtrl.inputCtrl.getInput(action) != 0 : playerCtrl.inputCtrl.getInput(action) > 0:
				playerCtrl.inputCtrl.getInputDown(action);

			float elapsed = Utilities.GetElapsedTimeSince(_startTime);
			bool earlyFrame = elapsed < fromTime.Value;
			bool lateFrame = elapsed > toTime.Value;
			// Example: with fromTime 0.1 and toTime 0.3, a press at elapsed 0.2 is stored, while
			// presses at 0.05 or 0.35 are ignored. OnEnter does no check, so the first test runs
			// on the first update.
			if (inputOk && !earlyFrame && !lateFrame)
			{
				storeResult.Value = true;

				if (!storeTimeStamp.IsNone)
					storeTimeStamp.Value = Utilities.GetCurrentGameTime();

				Finish();
			}

			
		}
		
	}
}
