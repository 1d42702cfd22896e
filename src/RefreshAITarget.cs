/*
 * Player state action that, on entry, looks up the Sensors/SightSphere child transform.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class RefreshAITarget : PlayerStateAction {
	public override void OnEnter() {
		var sight = playerCtrl.transform.Find("Sensors/SightSphere");

	}
}
