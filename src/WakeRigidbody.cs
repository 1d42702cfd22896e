/*
 * Wakes the player's Rigidbody on entry and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/Physics")]
public class WakeRigidbody : PlayerStateAction {

	public override void OnEnter() {
		playerCtrl.rigidbody.WakeUp();
		Finish();
	}
}
