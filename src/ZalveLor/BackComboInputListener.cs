/*
 * Detects a back combo: Tech and Punch held while horizontal input points away from the facing,
 * inside a time window after entry. On a match it either stores true in saveBufferResult or sends
 * inputEvent, then finishes; _canSendEvent allows only one match per entry. With onlyIfAngry set,
 * nothing is checked unless the current version is "Angry".
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class BackComboInputListener : PlayerStateAction
	{
		public FsmFloat fromTime;
		public FsmFloat toTime;
		public FsmEvent inputEvent;
		public bool useAsBuffer;
		public FsmBool saveBufferResult;
		public bool onlyIfAngry;
		public bool debug;
		
		private float _startTime;
		private bool _canSendEvent;
		
		public override void Reset(){
			saveBufferResult = new FsmBool() { UseVariable = true };
		}
		
		public override void OnEnter()
		{
			_canSendEvent = true;
			if (onlyIfAngry && playerCtrl.GetCurrentPlayerVersion().versionName != "Angry")
			{
				Finish();
				return;
			}
				
			_startTime = Utilities.GetCurrentGameTime();
			// This entry check skips the window test, so input held at entry counts even when
			// fromTime is above zero.
			CheckInput();
		}

		public override void OnUpdate()
		{
			if (onlyIfAngry && playerCtrl.GetCurrentPlayerVersion().versionName != "Angry")
				return;
			
			float elapsed = Utilities.GetElapsedTimeSince(_startTime);
			bool earlyFrame = elapsed < fromTime.Value;
			bool lateFrame = elapsed > toTime.Value;
			// The window bounds are inclusive: fromTime 0.1 and toTime 0.3 accept any elapsed time
			// from 0.1 through 0.3.
			if(!earlyFrame && !lateFrame)
				CheckInput();
		}

		private void CheckInput()
		{

			bool tauntPressed = (InputManager.GetInput(InputManager.InputAction.Tech) > 0);
			if (!tauntPressed) return;
			
			float input = InputManager.GetInput(InputManager.InputAction.MoveHorizontal);
			// Facing right, input -1 passes; facing left, input +1 passes; zero never passes.
			bool inputOk = (input < 0 && playerCtrl.facingRight || input > 0 && !playerCtrl.facingRight);
			bool attackPressed = (InputManager.GetInput(InputManager.InputAction.Punch) > 0);
						
			if (inputOk && attackPressed && _canSendEvent)
			{
				if (useAsBuffer) {
					// In buffer mode with no variable bound, the match is used up without storing
					// a result or sending an event.
					if (!saveBufferResult.IsNone)
						saveBufferResult.Value = true;
				}
				else {
					Fsm.Event(inputEvent);
				}

				if (debug) {
					Debug.Log("Back Combo Detected");
				}
				
				_canSendEvent = false;
				Finish();
			}
		}
	}
}
