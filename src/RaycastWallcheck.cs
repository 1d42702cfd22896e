/*
 * Sends eventIfWall or eventIfNotWall from the owner's RaySensor colliding flag. It checks once on
 * entry, every frame, every fixed frame, or any mix of these the flags choose.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

public class RaycastWallcheck:FsmStateAction
{
	public FsmEvent eventIfWall, eventIfNotWall;
	public FsmBool once, everyFixedFrame, everyFrame;

	private RaySensor m_RaySensor;
	
	public override void OnEnter()
	{
		// OnFixedUpdate is only called while this is on, and OnExit turns it off again.
		Fsm.HandleFixedUpdate = true;
		if(once.Value) Check();
	}
	
	public override void OnUpdate()
	{
		if(everyFrame.Value) Check();
	}
	
	public override void OnFixedUpdate()
	{
		if(everyFixedFrame.Value) Check();
	}
	
	private void Check()
	{
		m_RaySensor = Owner.GetComponent<RaySensor>();
		if (m_RaySensor == null)
		{
			Debug.LogWarning("No MachinegunRaySensor on owner");
		}
		else if (m_RaySensor.colliding)
		{
			Fsm.Event(eventIfWall);
		}
		else
		{
			Fsm.Event(eventIfNotWall);
		}
	}
	
	public override void OnExit()
	{
		Fsm.HandleFixedUpdate = false;
	}
}
