/*
 * Menu button that sends eventName to the assigned PlayMaker FSM.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class FsmAction : MenuAction {
	public PlayMakerFSM fsm;
	public string eventName;

	public override void ExecuteAction()
	{
        fsm.SendEvent(eventName);
	}
}
