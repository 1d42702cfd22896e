/*
 * Measures the distance from the fighter to the AI target's point and compares it with threshold,
 * sending nearEvent when closer and farEvent when farther, either once or on every update. The
 * point is the lock position shifted along x by offset, away from the targeted player. If reading
 * the point throws a null or missing reference, G_RESET and RESET are sent instead.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System;
using ZalveLor;

[ActionCategory("ZalveLor")]
public class CheckTargetDistance : AIPlayerStateAction
{
	public FsmFloat offset;

	public FsmFloat threshold;
	public FsmEvent nearEvent;
	public FsmEvent farEvent;
	public FsmBool everyFrame;

	ZalveLor.TargetLock targetLock
	{
		get
		{
			return aiTargetCtrl.currTarget;
		}
	}

	Vector3 targetPosition
	{
		get
		{
			if (targetLock == null)
			{
				// Vector3.zero means that, without a lock, the distance is measured to the world
				// origin.
				return Vector3.zero;
			}

			var p = targetLock.targetPlayer;

			if (targetPlayer == null)
			{
				return Vector3.zero;
			}
			var xDist = targetLock.transform.position.x - p.transform.position.x;
			var offset = xDist > 0 ? this.offset.Value : -this.offset.Value;
			return targetLock.transform.position + offset * Vector3.right;
		}
	}

	public override void Reset()
	{
		offset = 0f;
		threshold = 0f;
		nearEvent = null;
		farEvent = null;
		everyFrame = true;
	}

	override public void OnEnter()
	{
		checkDistance ();

		if (everyFrame.Value == false)
		{
			Finish ();
		}
	}

	override public void OnUpdate()
	{
		if (everyFrame.Value == true)
		{
			checkDistance ();
		}
	}

	public void checkDistance()
	{
		// The throwaway read only probes for the exceptions; the position is read again below.
		try {
			var a = targetPosition;
		} catch (NullReferenceException) {
			Fsm.Event ("G_RESET");
			Fsm.Event ("RESET");
			return;
		} catch (MissingReferenceException) {
			Fsm.Event ("G_RESET");
			Fsm.Event ("RESET");
			return;
		}
		var v = targetPosition - playerCtrl.transform.position;
		var d = v.magnitude;

		// At exactly the threshold distance, neither event is sent.
		if (d < threshold.Value)
		{
			Fsm.Event (nearEvent);
		}
		else if (d > threshold.Value)
		{
			Fsm.Event (farEvent);
		}
	}
}
