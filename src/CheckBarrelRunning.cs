/*
 * On entry and every frame, sends runEvent if the player has at least one BarrelRunTarget
 * component attached, else noRunEvent.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;

[ActionCategory ("ZalveLor")]
public class CheckBarrelRunning : PlayerStateAction
{
	public FsmEvent runEvent;
	public FsmEvent noRunEvent;

	bool _hasTarget;
	PlayerController _targetPlayerCtrl;

	public CheckBarrelRunning()
	{
	}

	public override void OnEnter()
	{
		checkRunning();
	}

	public override void OnUpdate()
	{
		checkRunning();
	}

	public void checkRunning() {
		// Any() stops at the first match, so several BarrelRunTarget components count the same as
		// one.
		bool running = playerCtrl.GetComponents<BarrelRunTarget>().Any();
		Fsm.Event( running ? runEvent : noRunEvent );
	}

}
