/*
 * Fires the shotgun, taken from the player's inventory by type. The flag passed to Shoot is true
 * in every scene except Scenes.LevelLoading_Game, where it is false. A missing inventory logs an
 * error and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace ZalveLor {

	public class ShootShotgun : PlayerStateAction {

		WeaponCtrl _weapon;

		public override void OnEnter() {
			var inv = playerCtrl.WeaponInventoryCtrl;
			if (inv == null) {
				Debug.LogError(LogTag + playerCtrl.name + " does not have a WeaponInventoryCtrl.");
				Finish();
				return;
			}

			var decrease = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != Scenes.LevelLoading_Game;
			_weapon = inv.GetWeaponByName(WeaponsManager.WeaponType.Shotgun);
            _weapon.Shoot(decrease);
		}
	}
}
