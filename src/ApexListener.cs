/*
 * Sends apexEvent on every update in which the fighter's vertical velocity is below threshold,
 * which defaults to 0.1. The action never finishes on its own.
 */
using HutongGames.PlayMaker;

using UnityEngine;

[ActionCategory("ZalveLor")]
public class ApexListener : PlayerStateAction
{
	public FsmFloat threshold;
	public FsmEvent apexEvent;

	override public void Reset()
	{
		threshold = 0.1f;
		apexEvent = null;
	}

	override public void OnEnter()
	{

	}

	override public void OnUpdate()
	{
		// With no event assigned, nothing is sent even once the threshold is crossed.
		if (playerCtrl.rigidbody.velocity.y < threshold.Value && apexEvent != null)
		{
			Fsm.Event(apexEvent);
		}
	}
}
