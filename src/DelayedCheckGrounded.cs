/*
 * While the state is active, forwards the player's GroundChecker grounded and airborne
 * notifications as the configured FSM events. Handlers are added on enter and removed on exit, so
 * nothing is sent once the state is left.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DelayedCheckGrounded : PlayerStateAction {
	public FsmEvent groundedEvent;
	public FsmEvent airborneEvent;
	
	GroundChecker groundChecker;

	public override void Reset()
	{
		groundedEvent = null;
		airborneEvent = null;
	}

	public override void OnEnter()
	{
		groundChecker = playerCtrl.GetComponentInChildren<GroundChecker>();
		// A missing GroundChecker stops the whole FSM, not just this action.
		if(groundChecker == null){
			Debug.LogError("There is no GroundChecker defined for this Player.");
			Fsm.Stop();
			return;
		}
		
		groundChecker.Grounded += onGrounded;
		groundChecker.Airborne += onAirborne;
	}

	public override void OnExit(){
		if(groundChecker == null) return;

		groundChecker.Grounded -= onGrounded;
		groundChecker.Airborne -= onAirborne;
	}

	private void onGrounded(){
		if(groundedEvent != null){
			Fsm.Event(groundedEvent);
		}
	}

	private void onAirborne(){
		if(airborneEvent != null){
			Fsm.Event(airborneEvent);
		}		
	}

}
