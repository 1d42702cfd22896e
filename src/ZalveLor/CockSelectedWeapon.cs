/*
 * Attaches the player's selected weapon to a skeleton bone, then finishes. It adds a Spine
 * BoneFollower to the weapon and points it at the player's SkeletonRenderer and the boneName bone.
 * Each entry adds another BoneFollower. A missing inventory logs an error and finishes without
 * attaching anything.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Spine.Unity;

namespace ZalveLor {

	public class CockSelectedWeapon : PlayerStateAction {

		public FsmString boneName;
		WeaponCtrl _weapon;

		public override void OnEnter() {
			var inv = playerCtrl.WeaponInventoryCtrl;
			if (inv == null) {
				Debug.LogError(LogTag + playerCtrl.name + " does not have a WeaponInventoryCtrl.");
				Finish();
				return;
			}

			_weapon = inv.GetSelectedWeapon();

			var skeleton = playerCtrl.GetComponentInChildren<SkeletonRenderer>();

			var boneFollower = _weapon.gameObject.AddComponent<BoneFollower>();
			boneFollower.skeletonRenderer = skeleton;

			boneFollower.boneName = boneName.Value;

			Finish();
		}
	}
}
