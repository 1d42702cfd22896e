/*
 * Fires the player's selected weapon once on state entry, passing true to Shoot. A missing
 * inventory logs an error and finishes; a successful shot leaves the action unfinished.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace ZalveLor {

	public class ShootSelectedWeapon : PlayerStateAction {

		WeaponCtrl _weapon;

		public override void OnEnter() {
			var inv = playerCtrl.WeaponInventoryCtrl;
			if (inv == null) {
				Debug.LogError(LogTag + playerCtrl.name + " does not have a WeaponInventoryCtrl.");
				Finish();
				return;
			}

			_weapon = inv.GetSelectedWeapon();

			_weapon.Shoot(true);
		}
	}
}
