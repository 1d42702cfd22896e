/*
 * When all conditions pass, sets the who player as the custom target of the toWhom player's child
 * EvasionTargetController; otherwise it finishes without changes.
 */
namespace ZalveLor {
	using ZalveLor.Conditions.Generic;
	using HutongGames.PlayMaker;
	using UnityEngine;

	public class SetEvasionTarget: PlayerStateAction {

		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault who;

		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault toWhom;

		public GenericCondition[] conditions;

		PlayerController _who;
		PlayerController _toWhom;
		
		public override void OnEnter() {
			if (!Utilities.Conditions.Verified(conditions)) {
				Finish();
				return;
			}

			_who = Fsm.GetOwnerDefaultTarget(who).GetComponent<PlayerController>();
			_toWhom = Fsm.GetOwnerDefaultTarget(toWhom).GetComponent<PlayerController>();

			var ec = _toWhom.GetComponentInChildren<EvasionTargetController>();
			// The target stays set after the state exits, because this action never clears it.
			ec.CustomTarget = _who;
		}
	}
} 
