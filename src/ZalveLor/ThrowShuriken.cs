/*
 * After delay seconds, spawns one shuriken from shurikenPrefab for each entry in shurikens. Each
 * is placed at the player's position plus spawnOffset and rotated about Z by its spawnDegrees.
 * With followFacing set and the player facing left, both the angle and the offset's x are
 * mirrored. Each spawned ShurikenCtrl gets damage, speed and the player as owner before ready is
 * set.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;

namespace ZalveLor {

	public class ThrowShuriken : PlayerStateAction {

		public FsmGameObject shurikenPrefab;
		public FsmFloat damage;
		public FsmFloat speed;
		public ShurikenCtrl.ShurikenData[] shurikens;
		public FsmFloat delay;
		public FsmBool followFacing;
		public FsmVector3 spawnOffset;

		public override void Reset() {
			followFacing = true;
		}

		public override void OnEnter() {
			StartCoroutine(DoThrow());
		}

		IEnumerator DoThrow() {
			yield return new WaitForSeconds(delay.Value);

			Throw();
		}

		void Throw() {
			foreach (var shuriken in shurikens) {
				var obj = GameObject.Instantiate<GameObject>(shurikenPrefab.Value);
				var spawnRot = shuriken.spawnDegrees;

				if (followFacing.Value)
					spawnRot = playerCtrl.facingRight ? shuriken.spawnDegrees : GetFacingRotation(shuriken.spawnDegrees);

				// Facing left mirrors the offset's x about the player.
				var pos = playerCtrl.transform.position + spawnOffset.Value;
				if (followFacing.Value && !playerCtrl.facingRight) {
					// Example: a player at x 10 with offset x 1.5 first gives 11.5, then 11.5 - 3
					// = 8.5, which is 1.5 to the left.
					pos.x -= 2 * spawnOffset.Value.x;
				}

				obj.transform.SetPositionAndRotation(pos, Quaternion.Euler(0, 0, spawnRot));
				var ctrl = obj.GetComponent<ShurikenCtrl>();
				ctrl.reactionData.damage = damage.Value;
				ctrl.defaultSpeed = speed.Value;
				ctrl.Owner = playerCtrl.gameObject;
				ctrl.ready = true;
			}
		}

		float GetFacingRotation(float rotation) {
			// Mirrors across the vertical axis: 30 degrees (up-right) becomes 150 (up-left).
			return 180 - rotation;
		}
	}
}
