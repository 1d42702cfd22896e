/*
 * On entry and every frame, compares the player's 3D distance to targetPosition against threshold,
 * sending nearEvent below it and farEvent above it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory ("ZalveLor")]
public class CheckPointDistance : PlayerStateAction
{
	public FsmVector3 targetPosition;
	public FsmFloat threshold;

	public FsmEvent nearEvent;
	public FsmEvent farEvent;

	public CheckPointDistance()
	{
	}

	public override void Reset()
	{
		targetPosition = null;
		threshold = 0f;
		nearEvent = null;
		farEvent = null;
	}

	public override void OnEnter()
	{
		checkDistance();
	}

	public override void OnUpdate()
	{
		checkDistance();
	}

	public void checkDistance() {
		Vector3 distance = targetPosition.Value - playerCtrl.transform.position;
		float length = distance.magnitude;

		// Unset events are skipped, and a length exactly equal to threshold sends neither event.
		if ( nearEvent != null && length < threshold.Value )
		{
			Fsm.Event( nearEvent );
		}
		else if ( farEvent != null && length > threshold.Value )
		{
			Fsm.Event( farEvent );
		}
	}
}
