/*
 * Branches the FSM on the player's Bullets count: more than zero sends canShootEvent, and zero or
 * less sends emptyMagazineEvent.
 */
using HutongGames.PlayMaker;

namespace ZalveLor {

	public class CheckShotgunMagazine : PlayerStateAction {

		public FsmEvent canShootEvent;
		public FsmEvent emptyMagazineEvent;

		public override void OnEnter() {
			Fsm.Event(playerCtrl.Bullets > 0 ? canShootEvent : emptyMagazineEvent);
		}
	}
}
