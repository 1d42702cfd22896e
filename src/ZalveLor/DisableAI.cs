/*
 * Pauses the AI decision FSM under the player by sending G_PAUSE on entry and G_RESET on exit. If
 * there is no AI or no FSM on it, both steps are skipped.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
public class DisableAI : PlayerStateAction {
	private AIDecisionCtrl _ai;
	private PlayMakerFSM _fsm;

	public override void OnEnter(){
		_ai = GetAI();
		_fsm = _ai == null ? null : _ai.GetComponent<PlayMakerFSM>();

		if (_ai == null || _fsm == null)
			return;
		
		_fsm.SendEvent("G_PAUSE");
	}
	
	public override void OnExit(){
		if (_ai == null || _fsm == null)
			return;
		
		_fsm.SendEvent("G_RESET");
	}

	private AIDecisionCtrl GetAI()
	{
		return playerCtrl.GetComponentInChildren<AIDecisionCtrl>();
	}
}
}
