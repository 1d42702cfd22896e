/*
 * Each physics step, compares the distance to the target player, reduced along x by offset,
 * against threshold and sends nearEvent or farEvent. With no target it sends fallbackEvent and
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory ("ZalveLor")]
public class CheckPlayerDistance : PlayerStateAction
{
	public FsmGameObject target;

	public FsmFloat offset;
	public FsmFloat threshold;

	public FsmEvent nearEvent;
	public FsmEvent farEvent;
	public FsmEvent fallbackEvent;

	private PlayerController targetPlayerCtrl;

	public CheckPlayerDistance()
	{
	}

	public override void Reset()
	{
		offset = 0f;
		threshold = 0f;

		nearEvent = null;
		farEvent = null;
		fallbackEvent = null;
	}

	public override void Awake()
	{
		// Needed so OnFixedUpdate is called at all.
		Fsm.HandleFixedUpdate = true;	
	}

	public override void OnEnter()
	{
		// Unity's object-to-bool test, so a destroyed or unassigned target takes the fallback
		// path.
		if ( target.Value )
		{
			targetPlayerCtrl = target.Value.GetComponent<PlayerController>();

			checkDistance();
		}
		else
		{
			Fsm.Event( fallbackEvent );
			Finish();
		}
	}

	public override void OnFixedUpdate()
	{
		checkDistance();
	}

	public void checkDistance() {
		Vector3 distance = targetPlayerCtrl.transform.position - playerCtrl.transform.position;
		// Offset is always applied toward the player: distance (3,0,0) with offset 1 becomes
		// (2,0,0); distance (-3,0,0) becomes (-2,0,0).
		distance += offset.Value * (distance.x > 0 ? Vector3.left : Vector3.right);
		float length = distance.magnitude;

		// A length exactly equal to threshold counts as far.
		if ( length < threshold.Value )
		{
			Fsm.Event( nearEvent );
		}
		else
		{
			Fsm.Event( farEvent );
		}

	}
}
