/*
 * On entry, copies the senseMe flag onto the player controller.
 */
using HutongGames.PlayMaker;

public class SenseMe : PlayerStateAction {
	public FsmBool senseMe = false;

	public override void OnEnter() {
		SetSensing();
	}

	private void SetSensing() {
		playerCtrl.senseMe = senseMe.Value;
	}
}
