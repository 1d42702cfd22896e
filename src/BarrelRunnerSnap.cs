/*
 * Snaps the owner and the barrel token of its BarrelLandSensor together for as long as the state
 * runs. On entry it finds the sensor, stands the token at a fixed local rotation and snaps once.
 * It then repeats the snap on every fixed step.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

public class BarrelRunnerSnap : PlayerStateAction
{
    public FsmString triggerName = "Triggers/BelowBarrelSensor";
    public FsmBool snapX = true;
    public FsmBool snapY = false;
    public FsmBool snapZ = true;
    public ESnapType snapType;
    public FsmVector3 snapOffset;

    private BarrelLandSensor m_Sensor;

    public override void OnEnter()
    {
        Init();
        // The rotation is set before the first snap, and both steps rely on Init having found the
        // sensor.
        SetBarrelRotation();
        UpdateBarrelPosition();
    }

    public override void OnFixedUpdate()
    {
        UpdateBarrelPosition();
    }

    private void UpdateBarrelPosition()
    {
        Utilities.Character.SnapToObject(
            snapType == ESnapType.BarrelToCharacter ? Owner : m_Sensor.BarrelToken,
            snapType == ESnapType.BarrelToCharacter ? m_Sensor.BarrelToken : Owner,
            snapOffset.Value,
            new Utilities.Character.AxisChoice
            {
                X = snapX.Value,
                Y = snapY.Value,
                Z = snapZ.Value
            });
    }

    void Init()
    {
        var triggerTransform = Owner.transform.Find(triggerName.Value);
        if (triggerTransform == null)
        {
            Debug.Log("Trigger is null");
            return;
        }

        m_Sensor = triggerTransform.GetComponent<BarrelLandSensor>();

        if (m_Sensor == null)
        {
            Debug.Log("BarrelLandSensor is null");
        }
    }

    void SetBarrelRotation()
    {
        var originalRotation = m_Sensor.BarrelToken.transform.localRotation;
        var rb = m_Sensor.barrelToken.GetComponent<Rigidbody>();

        // The token is set to 90 degrees about X. If a Rigidbody is present, it keeps only
        // rotation about Y free, so physics cannot tip the token out of that pose.
        m_Sensor.BarrelToken.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);

        if (rb != null)
        {
            rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
    }

    public enum ESnapType
    {
        BarrelToCharacter,
        CharacterToBarrel
    }
}
