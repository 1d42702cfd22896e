using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace ZalveLor {
	public class BasicInputListener : PlayerStateAction {
		
		public InputManager.InputAction inputAction;
		public FsmEvent eventIfInput;
		
		public override void OnEnter()
		{
			CheckInput();
		}

		public override void OnUpdate()
		{
			CheckInput();
		}

		private void CheckInput()
		{
			// Finishes on the first check either way, so input is read on a single frame only.
			if (playerCtrl.inputCtrl.getInputDown(inputAction)) {
				Fsm.Event(eventIfInput);
				Finish();
			} else {
				Finish();
			}
		}
	}
}
