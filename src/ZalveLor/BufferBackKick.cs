/*
 * Whenever the base class calls OnInputAvailable, compares horizontal input with the player's
 * facing; if they differ, it stores true in storeResult and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class BufferBackKick : PlayerTimedInputStateAction
	{
		public FsmBool storeResult;

		public override void Reset()
		{
			storeResult = new FsmBool() { UseVariable = true };
		}

		protected override void OnInputAvailable ()
		{
			float inputX = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
			InputFacingCompareResult compareResult;
			Utilities.FacingAndInputCoincide(playerCtrl, inputX, out compareResult);

			// Only a Differ result counts; any other result leaves the action running for the next
			// call.
			if (compareResult == InputFacingCompareResult.Differ)
			{
				storeResult.Value = true;
				Finish();
			}
		}
	}
}
