/*
 * After an optional delay, checks the target's x velocity each physics step, sending
 * drasticChangeEvent when it differs from the value seen on entry by more than changeThreshold,
 * and belowThresholdEvent when its magnitude is under minThreshold.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;


[ActionCategory ("ZalveLor")]
public class CheckVelocityChange : PlayerStateAction
{
	public FsmOwnerDefault target;

	public FsmEvent drasticChangeEvent;
	public FsmFloat changeThreshold;
	public FsmEvent belowThresholdEvent;
	public FsmFloat minThreshold;

	public FsmFloat checkDelay;

	private PlayerController targetPlayerCtrl;

	private float lastVelocity;
	private float currVelocity;

	private float time;

	public CheckVelocityChange ()
	{
	}

	public override void Reset()
	{
		checkDelay = 0;
	}

	public override void Awake()
	{
		// Required so OnFixedUpdate runs.
		Fsm.HandleFixedUpdate = true;
	}

	public override void OnEnter()
	{
		targetPlayerCtrl = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
		// This baseline is only set here, so each later comparison is against the entry velocity,
		// not the previous step.
		lastVelocity = targetPlayerCtrl.rigidbody.velocity.x;

		time = 0f;
	}

	public override void OnExit()
	{
	}

	public override void OnFixedUpdate ()
	{
		// The delay is counted in fixed steps: with checkDelay 0.1 and a 0.02 step, five steps
		// pass before checking starts.
		if ( time < checkDelay.Value ) 
		{
			time += Time.fixedDeltaTime;
			return;
		}
		// Order matters: CheckDrasticChange refreshes currVelocity, which CheckBelowThreshold then
		// reads.
		CheckDrasticChange();
		CheckBelowThreshold();
	}

	void CheckDrasticChange()
	{
		currVelocity = targetPlayerCtrl.rigidbody.velocity.x;
		float diff = currVelocity - lastVelocity;

		// Fires when the change exceeds the threshold.
		if ( Mathf.Abs(diff) > changeThreshold.Value)
		{
			Fsm.Event(drasticChangeEvent);
		}
	}

	void CheckBelowThreshold()
	{
		if ( Mathf.Abs (currVelocity) < minThreshold.Value )
		{
			Fsm.Event( belowThresholdEvent );
		}
	}
	
}
