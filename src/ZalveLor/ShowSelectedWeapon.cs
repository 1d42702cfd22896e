/*
 * Shows or hides the player's selected weapon after delay seconds, depending on show. The weapon
 * is looked up on entry, but the change runs in a coroutine. OnExit stops that coroutine, so
 * leaving the state before the delay ends cancels the change.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;

namespace ZalveLor {

	public class ShowSelectedWeapon : PlayerStateAction {

		public FsmBool show;
		public FsmFloat delay;
		WeaponCtrl _weapon;
		Coroutine _showCoroutine;

		public override void OnEnter() {
			var inv = playerCtrl.WeaponInventoryCtrl;
			if (inv == null) {
				Debug.LogError(LogTag + playerCtrl.name + " does not have a WeaponInventoryCtrl.");
				Finish();
				return;
			}

			_weapon = inv.GetSelectedWeapon();
			_showCoroutine = StartCoroutine(DoShow());
		}

		IEnumerator DoShow() {
			yield return new WaitForSeconds(delay.Value);

			if (show.Value)
				_weapon.Show();
			else
				_weapon.Hide();
		}

		public override void OnExit() {
			StopCoroutine(_showCoroutine);
		}
	}
}
