/*
 * Turns one player to face the same way as another, or the opposite way when sameFacing is false,
 * then finishes.
 */
namespace ZalveLor {
	using UnityEngine;
	using HutongGames.PlayMaker;
	
	public class SetFacingRelative : PlayerStateAction {
		public FsmOwnerDefault one;
		public FsmOwnerDefault other;
		public FsmBool sameFacing;

		PlayerController _one;
		PlayerController _other;

		public override void Reset() {
			// When the action is reset, it defaults to matching the other player's facing.
			sameFacing = true;
		}

		public override void OnEnter() {
			_one = Fsm.GetOwnerDefaultTarget(one).GetComponent<PlayerController>();
			_other = Fsm.GetOwnerDefaultTarget(other).GetComponent<PlayerController>();
			
			_one.facingRight = sameFacing.Value ? _other.facingRight : !_other.facingRight;
			Finish();
		}
	}
}
