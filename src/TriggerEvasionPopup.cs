/*
 * Shows an evasion popup with sentenceString through the EvasionOwnerController found under the
 * player. If there is none, it logs an error and finishes; on success the action is left running.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class TriggerEvasionPopup : PlayerStateAction {

	public FsmString sentenceString;
	EvasionOwnerController _evasionOwnerController;

	public override void OnEnter() {
		_evasionOwnerController = playerCtrl.GetComponentInChildren<EvasionOwnerController>();
		if (_evasionOwnerController == null) {
			Debug.LogError(LogTag + "EvasionOwnerController is null, popup will be missing.");
			base.Finish();
			return;
		}

		_evasionOwnerController.TriggerEvasionPopup(sentenceString.Value);
	}
}
