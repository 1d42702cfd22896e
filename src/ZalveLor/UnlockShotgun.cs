/*
 * Unlocks the shotgun on the target's PlayerController, passing false. It then shows the HUD
 * magazine indicator and calls SaveShotgunUnlockedId on the HUD before finishing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {

	public class UnlockShotgun : PlayerStateAction {

		public FsmOwnerDefault target;
		PlayerController _target;
		PlayerHUDCtrl _hud;

		public override void OnEnter() {
			_hud = GameObject.FindObjectOfType<PlayerHUDCtrl>();

			_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			_target.UnlockShotgun(false);
			_hud.magazineIndicator.SetActive(true);
			_hud.SaveShotgunUnlockedId();

			Finish();
		}
	}
}
