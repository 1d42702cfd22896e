/*
 * Makes parry available on the player; the action finishes only when a ParryCtrl exists.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
	
	public class UnlockParry : PlayerStateAction {

		public override void OnEnter() {
			var pCtrl = playerCtrl.ParryCtrl;
			if (pCtrl != null) {
				playerCtrl.ParryCtrl.ParryAvailable = true;
				Finish();
			}
		}
	}
}
