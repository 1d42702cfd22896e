/*
 * Routes a PlayMaker state on whether a wall sensor under the owner currently reports a wall. Each
 * entry looks the sensor up again by its child path and then immediately sends one of the two
 * events based on isWall.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class BarrelCheckWall : FsmStateAction
{
    public FsmString sensorHierarchyPath;

    private GameObject _sensor;
    private WallSensor _wallSensor;
    public FsmEvent eventIfWall;
    public FsmEvent eventIfNotWall;

    public override void OnEnter()
    {
        Init();
        CheckWall();
    }

    private void CheckWall()
    {
        Fsm.Event(_wallSensor.isWall ? eventIfWall : eventIfNotWall);
    }

    private void Init()
    {
        // The path is relative to the owner's transform and may name nested children with slashes,
        // such as "Sensors/Wall".
        Transform hierarchy = Owner.transform.Find(sensorHierarchyPath.Value);
        if (hierarchy != null)
        {
            Debug.Log("Transform name: " + hierarchy.name);
            _sensor = hierarchy.gameObject;
            _wallSensor = _sensor.GetComponent<WallSensor>();
            if (_wallSensor == null)
            {
                Debug.LogWarning("Sensor does not have a WallSensor component: BarrelCheckWall.cs");
            }
        }
        else
        {
            Debug.LogWarning("Selected sensor does not exits: BarrelCheckWall.cs");
        }
    }
}
