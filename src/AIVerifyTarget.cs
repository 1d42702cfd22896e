/*
 * Sends mineEvent when the TargetLock in target is owned by this fighter. It sends notMineEvent
 * otherwise, including when target is empty or holds another type, then finishes.
 */
using HutongGames.PlayMaker;

using UnityEngine;

using ZalveLor;



[ActionCategory("ZalveLor/AI")]
public class AIVerifyTarget : AIPlayerStateAction
{
	[ObjectType(typeof(TargetLock))]
	public FsmObject target;
	public FsmEvent mineEvent, notMineEvent;
	TargetLock targetLock
	{
		get
		{
			return target.Value as TargetLock;
		}
	}

	override public void Reset()
	{
		target = null;
		mineEvent = null;
		notMineEvent = null;
	}

	/// <summary>
	/// The `as` cast in targetLock yields null for a non-TargetLock value, which is then treated as
	/// not mine.
	/// </summary>
	override public void OnEnter()
	{
		var wasMine = targetLock != null && targetLock.ownerPlayer == playerCtrl;
		Fsm.Event (wasMine ? mineEvent : notMineEvent);
		Finish ();
	}
}
