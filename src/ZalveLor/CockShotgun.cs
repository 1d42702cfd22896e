/*
 * Works like the selected-weapon attach, but always takes the Shotgun entry from the inventory by
 * type. A Spine BoneFollower added to it follows the boneName bone of the player's
 * SkeletonRenderer. Without an inventory it logs an error and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Spine.Unity;

namespace ZalveLor {

	public class CockShotgun : PlayerStateAction {

		public FsmString boneName;
		WeaponCtrl _weapon;

		public override void OnEnter() {
			var inv = playerCtrl.WeaponInventoryCtrl;
			if (inv == null) {
				Debug.LogError(LogTag + playerCtrl.name + " does not have a WeaponInventoryCtrl.");
				Finish();
				return;
			}

			_weapon = inv.GetWeaponByName(WeaponsManager.WeaponType.Shotgun);

			var skeleton = playerCtrl.GetComponentInChildren<SkeletonRenderer>();

			var boneFollower = _weapon.gameObject.AddComponent<BoneFollower>();
			boneFollower.skeletonRenderer = skeleton;

			boneFollower.boneName = boneName.Value;

			Finish();
		}
	}
}
