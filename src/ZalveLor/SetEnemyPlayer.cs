/*
 * Writes the who player's GameObject into a GameObject variable, looked up by name, in either the
 * actions FSM or the reactions FSM of the toWhom player, then finishes. Any other FSM choice, or a
 * name with no match, logs an error and finishes without writing.
 */
namespace ZalveLor {
	using DefaultNamespace;
	using HutongGames.PlayMaker;
	using System.Linq;
	using UnityEngine;

	public class SetEnemyPlayer: PlayerStateAction {
		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault who;

		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault toWhom;

		public FsmString enemyPlayerVariableName;
		public FsmType fsm;

		PlayerController _who;
		PlayerController _toWhom;

		public override void OnEnter() {
			_who = Fsm.GetOwnerDefaultTarget(who).GetComponent<PlayerController>();
			_toWhom = Fsm.GetOwnerDefaultTarget(toWhom).GetComponent<PlayerController>();
			
			PlayMakerFSM targetFsm = null;
			if (fsm == FsmType.PlayerActions) {
				targetFsm = _toWhom.actionsFsm;
			}

			if (fsm == FsmType.Reactions) {
				targetFsm = _toWhom.reactionsFsm;
			}

			if (targetFsm == null) {
				Debug.LogError(LogTag + "targetFsm is null");
				Finish();
				return;
			}

			// SingleOrDefault returns null when no variable matches and throws if several share
			// the name.
			var fsmVar = targetFsm.FsmVariables.GameObjectVariables.SingleOrDefault(v => v.Name == enemyPlayerVariableName.Value);
			
			if (fsmVar == null) {
				Debug.LogError(LogTag + "fsmVar is null!");
				Finish();
				return;
			}

			fsmVar.Value = _who.gameObject;

			Finish();
		}

	}
}
