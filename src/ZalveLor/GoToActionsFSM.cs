/*
 * Switches the player's current state machine to actionsFsm, then sends targetEvent to it when
 * that event name is not empty, and finishes.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class GoToActionsFSM : PlayerStateAction
	{
		public FsmString targetEvent;

		public override void OnEnter()
		{
			// Switching first makes CurrFsm the actions machine, so the event below reaches that
			// machine.
			playerCtrl.FsmCtrl.CurrFsm = playerCtrl.actionsFsm;

			if (!string.IsNullOrEmpty(targetEvent.Value))
			{
				playerCtrl.FsmCtrl.CurrFsm.SendEvent(targetEvent.Value);
			}

			Finish();
		}
	}
}
