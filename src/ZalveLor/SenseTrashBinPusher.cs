/*
 * Listens to the player's child TrashBinPusherSensor while the state is active and forwards each
 * TrashBinPusherFound notification as pusherFoundEvent.
 */
namespace ZalveLor {
	using UnityEngine;
	using HutongGames.PlayMaker;
	
	// <summary>
	//	Checks for a TrashBinPusher.
	// </summary>
	public class SenseTrashBinPusher : PlayerStateAction {
		
		public FsmEvent pusherFoundEvent;
		
		TrashBinPusherSensor _s;
		
		public override void OnEnter() {
			_s = playerCtrl.GetComponentInChildren<TrashBinPusherSensor>();
			_s.TrashBinPusherFound += this.OnTrashBinPusherFound;
		}
		
		public override void OnExit() {
			// Unsubscribing on exit keeps later sensor notifications from sending events to this
			// state.
			_s.TrashBinPusherFound -= this.OnTrashBinPusherFound;
		}
		
		private void OnTrashBinPusherFound(object sender, TrashBinPusherFoundEventArgs e) {		
			Fsm.Event(pusherFoundEvent);
		}
		
		
	}
}
