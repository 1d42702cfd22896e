/*
 * Snaps one object relative to another through Utilities.Character.SnapToObject, using an offset
 * and per-axis flags. refreshType selects when this happens: once on entry, every Update, or every
 * FixedUpdate. Both targets are resolved only in OnEnter and cached, so later frames keep using
 * those objects. snapType only swaps the order in which the two objects are passed.
 */
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// This PlayMaker action sets the first object on top of the second object with specified offset
/// </summary>
public class SnapObject : PlayerStateAction
{
    public enum ESnapType
    {
        FirstToSecond,
        SecondToFirst
    }

    public enum ERefreshType
    {
        Once,
        EveryFrame,
        EveryFixedFrame
    }

    public FsmOwnerDefault first;
    public FsmOwnerDefault second;
    public ESnapType snapType;
    /// <summary>
    /// By default X and Z are snapped and Y is left alone.
    /// </summary>
    public FsmBool snapX = true;
    public FsmBool snapY = false;
    public FsmBool snapZ = true;
    public FsmVector3 offset;
    public ERefreshType refreshType;

    private GameObject _first;
    private GameObject _second;

    public override void Awake()
    {
        // PlayMaker calls OnFixedUpdate only while HandleFixedUpdate is set.
        Fsm.HandleFixedUpdate = true;
    }

    public override void OnEnter()
    {
        // The flag is set again here because OnExit clears it, and the state may be entered more
        // than once.
        Fsm.HandleFixedUpdate = true;

        _first = Fsm.GetOwnerDefaultTarget(first);
        _second = Fsm.GetOwnerDefaultTarget(second);

        if (refreshType == ERefreshType.Once)
        {
            Snap();
        }
    }

    public override void OnUpdate()
    {
        if (refreshType == ERefreshType.EveryFrame)
        {
            Snap();
        }
    }

    public override void OnFixedUpdate()
    {
        if (refreshType == ERefreshType.EveryFixedFrame)
        {
            Snap();
        }
    }

    public override void OnExit()
    {
        Fsm.HandleFixedUpdate = false;
    }

    private void Snap()
    {
        // FirstToSecond passes _second and then _first. SecondToFirst reverses that order.
        Utilities.Character.SnapToObject(snapType == ESnapType.FirstToSecond ? _second : _first,
            snapType == ESnapType.FirstToSecond ? _first : _second, 
            offset.Value, 
            new Utilities.Character.AxisChoice() { X = snapX.Value, Y = snapY.Value, Z = snapZ.Value });
    }
}
