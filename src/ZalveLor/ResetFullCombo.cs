/*
 * On entry, invalidates the player's current bonus special move and finishes immediately.
 */
using HutongGames.PlayMaker;

namespace ZalveLor {
  public class ResetFullCombo : PlayerStateAction {
    public override void OnEnter() {
      playerCtrl.SpecialMovesCtrl.isBonusSpecialMoveValid = false;
      Finish();
    }
  }
}
