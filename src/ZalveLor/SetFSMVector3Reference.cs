/*
 * Registers the Vector3 variable's name and current value with the player on entry.
 */
namespace ZalveLor {
	using HutongGames.PlayMaker;

	public class SetFSMVector3Reference: PlayerStateAction {
		public FsmVector3 variable;

		public override void OnEnter() {
			playerCtrl.AddStateMachineVector3Reference(variable.Name, variable.Value);
		}
	}
} 
