/*
 * Branches the FSM on whether the player can shoot. A missing inventory, or no selected weapon,
 * logs an error, sends emptyMagazineEvent and finishes. Otherwise the choice rests on
 * playerCtrl.Bullets being above zero; the selected weapon is used only to confirm that one
 * exists.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {

	public class CheckWeaponMagazine : PlayerStateAction {

		public FsmEvent canShootEvent;
		public FsmEvent emptyMagazineEvent;

		WeaponCtrl _selectedWeapon;

		public override void OnEnter() {
			if (playerCtrl.WeaponInventoryCtrl == null) {
				Debug.LogError(LogTag + "Selected player does not have a weapon inventory available.");
				Fsm.Event(emptyMagazineEvent);
				Finish();
				return;
			}

			_selectedWeapon = playerCtrl.WeaponInventoryCtrl.GetSelectedWeapon();
			if (_selectedWeapon == null) {
				Debug.LogError(LogTag + "Selected player does not have any weapon in his/her inventory.");
				Fsm.Event(emptyMagazineEvent);
				Finish();
				return;
			}
			
			Fsm.Event(playerCtrl.Bullets > 0 ? canShootEvent : emptyMagazineEvent);
		}
	}
}
