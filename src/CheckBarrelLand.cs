/*
 * Each frame, waits until the owner's barrel land sensor reports a landing while the condition
 * variable is true. It then stores the landed barrel, sends the event and finishes.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

public class CheckBarrelLand : PlayerStateAction
{
    public FsmString sensorName = "Triggers/BelowBarrelSensor";
    public FsmEvent ifBarrelLand;

    public FsmBool condition;

    [UIHint(UIHint.Variable)] public FsmGameObject storedReference;

    private Transform m_Sensor;
    private BarrelLandSensor m_BarrelLandSensor;

    public override void OnEnter()
    {
        Init();
    }

    public override void OnUpdate()
    {
        CheckBarrel();
    }

    private void Init()
    {
        m_Sensor = Owner.transform.Find(sensorName.Value);
        // The component may sit on the found child or on any of its descendants.
        m_BarrelLandSensor = m_Sensor.GetComponentInChildren<BarrelLandSensor>();
    }

    private void CheckBarrel()
    {
        if (m_BarrelLandSensor == null) return;

        if (!m_BarrelLandSensor.Landed) return;

        if (!condition.Value) return;

        // The barrel is stored before the event, so the state reached through that event can
        // already read the variable.
        storedReference.Value = m_BarrelLandSensor.Barrel;

        Fsm.Event(ifBarrelLand);
        Finish();
    }
}
