/*
 * Copies facingRight into a bool variable on entry and, when everyFrame is set, again on every
 * update; otherwise it finishes at once.
 */
using HutongGames.PlayMaker;

namespace ZalveLor {
	public class SaveFacing : PlayerStateAction {
		public FsmBool variable;
		public FsmBool everyFrame;

		public override void OnEnter() {
			variable.Value = playerCtrl.facingRight;

			if (!everyFrame.Value) {
				Finish();
			}
		}

		public override void OnUpdate() {
			variable.Value = playerCtrl.facingRight;
		}
	}
}
