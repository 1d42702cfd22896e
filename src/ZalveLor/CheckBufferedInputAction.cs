/*
 * Waits until sendDelay has passed since entry, then sends eventIfTrue or eventIfFalse according
 * to targetResult and finishes. An optional time-window check can hold the send back.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace ZalveLor
{
	public class CheckBufferedInputAction : FsmStateAction
	{

		public FsmBool targetResult;

		public FsmEvent eventIfTrue;
		public FsmEvent eventIfFalse;
		public FsmFloat sendDelay;

		public FsmBool withinTime;
		public FsmFloat timeToCheck;
		public FsmFloat maxTimeElapsed;


		float _startTime;


		public override void Reset()
		{
			// timeToCheck is made variable-backed here, so the window check in CheckSend depends
			// on whether a variable is assigned.
			timeToCheck = new FsmFloat() { UseVariable = true };
		}

		public override void OnEnter()
		{
			_startTime = Utilities.GetCurrentGameTime();
			CheckSend();
		}

		public override void OnUpdate()
		{
			CheckSend();
		}

		public override void OnExit()
		{
			// The flag is also cleared on exit, so a value set while this state was active does
			// not carry into the next use.
			targetResult.Value = false;
		}

		void CheckSend()
		{
			bool findComboWithin = true;
			if ( withinTime.Value && !timeToCheck.IsNone && !maxTimeElapsed.IsNone )
			{
				// Example: entered at 10 with timeToCheck 2 gives start 8; with maxTimeElapsed 9
				// the send is allowed, with 7 it is held back on every update.
				float start = _startTime - timeToCheck.Value;
				findComboWithin = start <= maxTimeElapsed.Value;
			}
			float elapsed = Utilities.GetElapsedTimeSince( _startTime );

			
			if ( elapsed > sendDelay.Value && findComboWithin )
			{
				bool res = targetResult.Value;
				// The result is consumed: it is read once and reset before the event, so it cannot
				// fire twice.
				targetResult.Value = false;
				Fsm.Event ( res ? eventIfTrue : eventIfFalse );
				Finish();
			}
		}
	}
}
