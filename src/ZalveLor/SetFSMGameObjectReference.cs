/*
 * Registers the GameObject variable's name and current value with the player on entry.
 */
namespace ZalveLor {
	using HutongGames.PlayMaker;

	public class SetFSMGameObjectReference: PlayerStateAction {
		public FsmGameObject variable;

		public override void OnEnter() {
			playerCtrl.AddStateMachineReference(variable.Name, variable.Value);
		}
	}
} 
