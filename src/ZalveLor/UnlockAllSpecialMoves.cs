/*
 * Unlocks every special move on the player, then finishes. It also switches the game UI from the
 * weak lifebar group to the normal one and shows the adrenaline bar. The UI group is the first
 * GameUIGroupCtrl that FindObjectOfType returns.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
	
	public class UnlockAllSpecialMoves : PlayerStateAction {

		public FsmString unlockMessage;
		MoveUnlockedMessageCtrl _msg;
		PlayerHUDCtrl _hud;
		GameUIGroupCtrl _gameUi;

		public override void OnEnter() {
			_msg = GameObject.FindObjectOfType<MoveUnlockedMessageCtrl>();
			_hud = GameObject.FindObjectOfType<PlayerHUDCtrl>();
			_gameUi = GameObject.FindObjectOfType<GameUIGroupCtrl>();

			playerCtrl.SpecialMovesCtrl.UnlockAllSpecialMoves();

			_gameUi.normalRhinoLifebarGroup.SetActive(true);
			_gameUi.normalRhinoHud.ShowAdrenalineBar(true);
			_gameUi.weakRhinoLifebarGroup.SetActive(false);
			Finish();
		}
	}
}
