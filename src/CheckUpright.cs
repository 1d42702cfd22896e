/*
 * Every frame, sends uprightEvent when the owner's z rotation is within 10 degrees of 0 or 180,
 * otherwise horizontalEvent.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;


[ActionCategory("ZalveLor")]
public class CheckUpright : PlayerStateAction
{
	public FsmEvent uprightEvent;
	public FsmEvent horizontalEvent;

	public CheckUpright()
	{
	}

	public override void Reset()
	{
		uprightEvent = null;
		horizontalEvent = null;
	}

	public override void OnUpdate()
	{
		Quaternion q = Fsm.GameObject.transform.rotation;

		// eulerAngles.z lies in 0 to 360, so % 180 folds flips together: 355 becomes 175 and
		// counts as upright, 90 stays 90 and counts as horizontal.
		if (Mathf.Abs( q.eulerAngles.z % 180f ) < 10f || Mathf.Abs( q.eulerAngles.z % 180f ) > 170f )
		{
			Fsm.Event( uprightEvent );
		}
		else
		{
			Fsm.Event( horizontalEvent );
		}
	}
}
