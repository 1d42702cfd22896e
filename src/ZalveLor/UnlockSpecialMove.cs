/*
 * Unlocks the chosen special move on the target's PlayerController, passing false as the second
 * argument, and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
	
	public class UnlockSpecialMove : PlayerStateAction {

		public FsmOwnerDefault target;
		PlayerController _target;
		public SpecialMovesManager.SpecialMoveType move;

		public override void OnEnter() {
			_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			_target.SpecialMovesCtrl.UnlockSpecialMove(move, false);

			Finish();
		}
	}
}
