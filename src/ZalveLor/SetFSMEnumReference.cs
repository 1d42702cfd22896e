/*
 * Registers the enum variable's name and current value with the player on entry.
 */
namespace ZalveLor {
	using HutongGames.PlayMaker;

	public class SetFSMEnumReference: PlayerStateAction {
		public FsmEnum variable;

		public override void OnEnter() {
			playerCtrl.AddStateMachineEnumReference(variable.Name, variable.Value);
		}
	}
} 
