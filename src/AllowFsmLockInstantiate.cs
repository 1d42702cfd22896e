/*
 * Collects the fighter's other PlayMaker FSMs on entry without signalling them, then sends each of
 * them G_BUSY on exit. Unlike AllowFsmLock, it sends no reset events.
 */
using System.Collections.Generic;
using System.Linq;

using Rewired;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]

public class AllowFsmLockInstantiate : PlayerStateAction
{
	private IEnumerable<PlayMakerFSM> otherFsms;

	public override void OnEnter()
	{
		otherFsms = playerCtrl.GetComponentsInChildren<PlayMakerFSM>().Where( fsm => fsm.Fsm != Fsm);
	}

	public override void OnExit()
	{
		foreach (var item in otherFsms)
		{
			item.SendEvent(ZalveLor.FsmEvents.G_BUSY);
		}
	}
}
