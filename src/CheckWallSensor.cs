/*
 * Once on enter, sets isWall on the WallSensor at sensorHierarchyPath under the owner to the value
 * of activate. Missing objects only log a warning and leave the sensor as it was, and nothing
 * restores the value on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class CheckWallSensor : FsmStateAction
{
	//Turns on or off a sensor for the wallsensor
	public FsmString sensorHierarchyPath;
	public FsmBool activate;
	GameObject _sensor;
	WallSensor _wallSensor;
	public override void OnEnter()
	{

		Init ();
		SetSensor ();
	}
		
	void Init()
	{
		Transform sensorTransform = Owner.transform.Find (sensorHierarchyPath.Value);
		if (sensorTransform != null) {
			_sensor = sensorTransform.gameObject;
			// GetComponentInChildren also checks the found object itself, not only its children.
			_wallSensor = _sensor.GetComponentInChildren<WallSensor> ();
			if (_wallSensor == null) {
				Debug.LogWarning ("Sensor does not have a WallSensor component: BarrelCheckWall.cs");
			}
		} else {
			Debug.LogWarning ("Selected sensor does not exits: BarrelCheckWall.cs");
		}
	}

	void SetSensor()
	{
		if (_wallSensor != null) {
			_wallSensor.isWall = activate.Value;
		}
	}
}
