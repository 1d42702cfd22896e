using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class CheckGrounded : PlayerStateAction
{
	public FsmEvent groundedEvent;
	public FsmEvent airborneEvent;

	public FsmBool delayed;

	private GroundChecker groundChecker;

	public CheckGrounded()
	{
	}

	public override void Reset()
	{
		groundedEvent = null;
		airborneEvent = null;
		// Reset to false, so by default the current state is reported on entry.
		delayed = false;
	}

	public override void OnEnter()
	{
		groundChecker = playerCtrl.GetComponentInChildren<GroundChecker>();

		if ( groundChecker == null )
		{
			Debug.LogError( "There is no GroundChecker defined for this Player." );
			// Stops the whole state machine, not only this action.
			Fsm.Stop();
			return;
		}

		// Handlers must be removed in OnExit, or they would fire events into later states; they are
		// added before the check below, so an event it sends that leaves the state still removes them.
		groundChecker.Grounded += onGrounded;
		groundChecker.Airborne += onAirborne;

		// When delayed, only the next grounded or airborne transition from the checker fires an
		// event.
		if ( !delayed.Value )
		{
			if ( playerCtrl.grounded )
			{
				onGrounded();
			}
			else
			{
				onAirborne();
			}
		}
	}

	public override void OnExit()
	{
		if ( groundChecker == null ) { return; }
		groundChecker.Grounded -= onGrounded;
		groundChecker.Airborne -= onAirborne;
	}

	private void onGrounded()
	{
		if ( groundedEvent != null )
		{
			Fsm.Event (groundedEvent);
		}
	}

	private void onAirborne()
	{
		if ( airborneEvent != null )
		{
			Fsm.Event (airborneEvent);
		}
	}
}
