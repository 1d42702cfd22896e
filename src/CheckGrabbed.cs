/*
 * Every frame, sends grabEvent if the player has any GrabTarget component attached, otherwise
 * noGrabEvent.
 */
using System.Linq;
using HutongGames.PlayMaker;

[ActionCategory ("ZalveLor")]
public class CheckGrabbed : PlayerStateAction
{
	public FsmEvent grabEvent;
	public FsmEvent noGrabEvent;

	private bool hasTarget;
	private PlayerController targetPlayerCtrl;

	public CheckGrabbed()
	{
	}

	public override void OnEnter()
	{
		CheckGrabbing();
	}

	public override void OnUpdate()
	{
		CheckGrabbing();
	}

	public void CheckGrabbing() {

		bool grabbed = playerCtrl.GetComponents<GrabTarget>().Any();
		Fsm.Event( grabbed ? grabEvent : noGrabEvent );
	}

}
