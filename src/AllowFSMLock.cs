/*
 * On entry, sends RESET and G_RESET to every other PlayMaker FSM on the fighter and its children.
 * On exit, sends those same FSMs G_BUSY.
 */
using System.Collections.Generic;
using System.Linq;

using Rewired;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]

public class AllowFsmLock : PlayerStateAction
{
	private IEnumerable<PlayMakerFSM> otherFsms;

	public override void OnEnter()
	{
		// Compares Fsm objects, so only the FSM running this action is left out.
		otherFsms = playerCtrl.GetComponentsInChildren<PlayMakerFSM>().Where( fsm => fsm.Fsm != Fsm);
		foreach (var item in otherFsms)
		{
			item.SendEvent(ZalveLor.FsmEvents.RESET);
			item.SendEvent(ZalveLor.FsmEvents.G_RESET);
		}
	}

	public override void OnExit()
	{
		foreach (var item in otherFsms)
		{
			item.SendEvent(ZalveLor.FsmEvents.G_BUSY);
		}
	}
}
