/*
 * Every frame, sends releaseEvent or holdEvent depending on how far down the vertical input is
 * held and where the animation's normalized time lies relative to fromTime.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class DuckListener : PlayerStateAction
{
    public FsmEvent holdEvent;
    public FsmEvent releaseEvent;
    public FsmFloat fromTime;
    public FsmFloat toTime;
    public FsmFloat threshold;
    public FsmBool denyIfFatalityWeapon;

    protected BaseInputController inputCtrl;

    public override void Reset()
    {
        holdEvent = null;
        releaseEvent = null;
        fromTime = 0f;
        toTime = 1f;
    }

    public override void OnEnter()
    {
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
    }

    public override void OnUpdate()
    {
        checkInput();
    }

    void checkInput()
    {
        // Checked each frame, so gaining a fatality weapon mid-state ends the action.
        if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
        {
            Finish();
            return;
        }
        float animTime = animationCtrl.normalizedTime;
        bool notYet = animTime < fromTime.Value;
        bool past = animTime > toTime.Value;
        var verticalAxis = inputCtrl.getInput(InputManager.InputAction.MoveVertical);
        // Example with threshold 0.5: an axis of -0.3, or any input before fromTime, sends
        // releaseEvent; an axis of -0.7 at or after fromTime sends holdEvent.
        if (verticalAxis > -threshold.Value || notYet == true)
        {
            Fsm.Event(releaseEvent);
        }
        else if (!notYet && verticalAxis <= -threshold.Value)
        {
            Fsm.Event(holdEvent);
        }
    }

}
