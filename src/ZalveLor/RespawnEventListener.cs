/*
 * While the state is active, forwards each Respawned event of the target's PlayerController as
 * respawnEvent; it subscribes on entry and unsubscribes on exit.
 */
using HutongGames.PlayMaker;

namespace ZalveLor {
	public class RespawnEventListener : PlayerStateAction {
		public FsmOwnerDefault target;
		public FsmEvent respawnEvent;
		private PlayerController _target;

		public override void OnEnter () {
			_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			_target.Respawned += OnTargetRespawned;
		}

		public override void OnExit() {
			_target.Respawned -= OnTargetRespawned;
		}

		private void OnTargetRespawned(object sender, System.EventArgs e) {
			Fsm.Event(respawnEvent);
		}
	}
}
