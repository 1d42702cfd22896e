/*
 * Every frame, sends one of three events. Being grabbed by the given target comes first; otherwise
 * the choice depends on whether both players face the same way.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;


[ActionCategory("ZalveLor")]
public class CheckGrabbedBy : PlayerStateAction
{
	[CheckForComponent(typeof(PlayerController))]
	public FsmGameObject targetPlayer;

	public FsmEvent grabEvent;
	public FsmEvent backGrabEvent;
	public FsmEvent noGrabEvent;

	private bool hasTarget;
	private PlayerController targetPlayerCtrl;

	public CheckGrabbedBy()
	{
	}

	public override void OnEnter()
	{
		// The target's controller is looked up once on entry; changing targetPlayer later has no
		// effect until the state is re-entered.
		targetPlayerCtrl = targetPlayer.Value.GetComponent<PlayerController>();
		checkGrabbing();
	}

	public override void OnUpdate()
	{
		checkGrabbing();
	}

	public void checkGrabbing() {

		bool sameFacing = playerCtrl.facingRight == targetPlayerCtrl.facingRight;
		// Only GrabTarget components whose grabber is this specific target count; being grabbed by
		// someone else is treated as not grabbed.
		bool grabbed = playerCtrl.GetComponents<GrabTarget>().Any( (grabTarget) => grabTarget.grabber == targetPlayerCtrl );

		if ( grabbed )
		{
			Fsm.Event( grabEvent );
		}
		else if ( !grabbed && sameFacing )
		{
			Fsm.Event( backGrabEvent );
		}
		else if ( !grabbed && !sameFacing )
		{
			Fsm.Event( noGrabEvent );
		}

	}




}
