/*
 * Player-state action holding a trigger name and a from/to time window whose ends can each be
 * absolute. Reset zeroes both times and marks both as absolute.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Player")]
public class IsAboutToHit : PlayerStateAction
{
	public FsmString triggerName;

	public FsmFloat fromTime;

	public FsmFloat toTime;

	public bool fromTimeAbs;

	public bool toTimeAbs;

	private ZalveLor.Trigger _trigger;

	private bool _triggered;

	public override void Reset()
	{
		fromTime = 0f;
		toTime = 0f;
		toTimeAbs = true;
		fromTimeAbs = true;
	}
}
