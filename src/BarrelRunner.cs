/*
 * Keeps a barrel and the owning character snapped together and spins the barrel while the state is
 * active. OnEnter finds the BarrelLandSensor at a child path of the owner. Every fixed step then
 * snaps along the chosen axes and rotates the sensor's barrel around the up axis.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;

public class BarrelRunner : PlayerStateAction
{
    public FsmString triggerName = "Triggers/BelowBarrelSensor";
    public FsmBool snapX = true;
    public FsmBool snapY = false;
    public FsmBool snapZ = true;
    public ESnapType snapType;
    public FsmVector3 snapOffset;

    public FsmFloat barrelRotationFactor = 5f;

    private BarrelLandSensor _sensor;
    private EBarrelRotationDirection _barrelRotationDirection;

    public override void Awake()
    {
        // PlayMaker only calls OnFixedUpdate when the FSM handles it, so it is turned on at load
        // and on each entry, and off on exit.
        Fsm.HandleFixedUpdate = true;
    }

    public override void OnExit()
    {
        Fsm.HandleFixedUpdate = false;
    }

    public override void OnEnter()
    {
        Fsm.HandleFixedUpdate = true;
        Init();
    }

    public override void OnFixedUpdate()
    {
        UpdateBarrelPosition();
        RollBarrel();
    }

    private void UpdateBarrelPosition()
    {
        // snapType only swaps which object is passed first: BarrelToCharacter passes the owner and
        // then the barrel token, and CharacterToBarrel passes the reverse. The offset and axis
        // flags are the same in both cases.
        Utilities.Character.SnapToObject(
            snapType == ESnapType.BarrelToCharacter ? Owner : _sensor.BarrelToken,
            snapType == ESnapType.BarrelToCharacter ? _sensor.BarrelToken : Owner,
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

        _sensor = triggerTransform.GetComponent<BarrelLandSensor>();

        if (_sensor == null)
        {
            Debug.Log("BarrelLandSensor is null");
        }
    }

    void RollBarrel()
    {
        // Without a detected barrel, the step still snaps but does not roll.
        if (_sensor.Barrel == null) return;

        // The rate is in degrees per second: with a factor of 5 and a 0.02 second step, the barrel
        // turns 0.1 degrees per call, positive for Clockwise and negative for AntiClockwise.
        _sensor.Barrel.transform.Rotate(Vector3.up * Time.fixedDeltaTime *
                                        (_barrelRotationDirection == EBarrelRotationDirection.Clockwise
                                            ? 1
                                            : -1) * barrelRotationFactor.Value);
        // The direction is set after rotating, so a change of facing takes effect on the next
        // fixed step. Facing right maps to 1 (AntiClockwise) and facing left maps to 0
        // (Clockwise).
        _barrelRotationDirection = (EBarrelRotationDirection)(playerCtrl.facingRight ? 1 : 0);
    }

    public enum ESnapType
    {
        BarrelToCharacter,
        CharacterToBarrel
    }

    public enum EBarrelRotationDirection
    {
        Clockwise,
        AntiClockwise
    }
}
