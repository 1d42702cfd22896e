/*
 * A one-shot check: finds the LayerTagTriggerSensor at triggerPath under the owner, fires ifPlayer
 * if it is colliding and ifNotPlayer otherwise, then finishes. Init must run first because it sets
 * sensor.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class CheckUppercutPlayer : FsmStateAction {

	public FsmEvent ifPlayer;
	public FsmEvent ifNotPlayer;
	public FsmString triggerPath;
	LayerTagTriggerSensor sensor;

	public override void OnEnter ()
	{
		Init ();
		PerformCheck ();
	}

	void Init()
	{
		Transform t = Owner.transform.Find (triggerPath.Value);
		if (t == null) {
			Debug.Log ("Trigger is null at path " + triggerPath.Value + ". CheckUppercutPlayer.cs");
		}
		sensor = t.GetComponent<LayerTagTriggerSensor> ();
		if (sensor == null) {
			Debug.Log ("LayerTagTrigger is needed in CheckUppercutPlayer.cs");
		}
	}

	void PerformCheck()
	{
		if (sensor.colliding)
			Fsm.Event (ifPlayer);
		else
			Fsm.Event (ifNotPlayer);
		Finish ();
	}

}
