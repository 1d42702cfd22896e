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
			// Checked on entry and every frame after, until the input is pressed.
			if (playerCtrl.inputCtrl.getInputDown(inputAction)) {
				Fsm.Event(eventIfInput);
				Finish();
			}
		}
	}
}
