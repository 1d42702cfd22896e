/*
 * Unlocks the chosen weapon in the target player's weapon inventory, passing false as the second
 * argument, and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {

	public class UnlockWeapon : PlayerStateAction {

		public FsmOwnerDefault target;
		PlayerController _target;
		public WeaponsManager.WeaponType weapon;

		public override void OnEnter() {
			_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			_target.WeaponInventoryCtrl.UnlockWeapon(weapon, false);

			Finish();
		}
	}
}
