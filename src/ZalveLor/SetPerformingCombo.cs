/*
 * Reports a combo, with its move color, as being performed by the player for the duration of the
 * state, and clears it with null on exit.
 */
namespace ZalveLor {
	using DefaultNamespace;
	using HutongGames.PlayMaker;
	using UnityEngine;
	using Logic = PlayMakerFSM;

	public class SetPerformingCombo: PlayerStateAction {
		public ComboSequenceManager.ComboName combo;
		public FsmColor color;

		public override void OnEnter() {
			playerCtrl.SetPerformingCombo( 
				new PerformingComboEventArgs {comboName = combo, moveColor = color.Value});
		}
		
		public override void OnExit() {
            playerCtrl.SetPerformingCombo(null);
        }
	}
}
