/*
 * Waits for one buffered input entry that matches the chosen action, entry type and axis direction
 * and is timed inside a window measured from state entry, then pops it and sends inputEvent. With
 * waitAnimationEnd set, sending is deferred until the animation passes exitTime or completes.
 * Handlers attached in OnEnter are removed in OnExit.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Input")]
public class InputListener : PlayerStateAction
{
    public InputManager.InputAction input;
    [ObjectType(typeof(AxisDirection))]
    public FsmEnum axisDirection;
    public InputEntry.Type inputType;
    public FsmFloat fromTime;
    public FsmFloat toTime;
    public bool fromTimeAbs;
    public bool toTimeAbs;
    public FsmEvent inputEvent;
    public FsmBool waitAnimationEnd;
    public FsmFloat exitTime;
    public bool exitTimeAbs;
    public bool checkCondition;
    public FsmBool booleanConditionVariable;
    public FsmBool denyIfFatalityWeapon;

    public enum AxisDirection
    {
        Positive,
        Negative,
        Both,
        Null
    }

    private float startTime;
    /// <summary>
    /// Set once a matching entry has been consumed, after which later input is ignored.
    /// </summary>
    private bool inputOk;
    private bool eventTriggered;

    protected BaseInputController inputCtrl;

    public override void Reset()
    {
        inputType = InputEntry.Type.Down;
        axisDirection = AxisDirection.Positive;
        fromTime = 0f;
        toTime = 0f;
        fromTimeAbs = true;
        toTimeAbs = true;
        inputEvent = null;
        waitAnimationEnd = true;
        exitTime = 1f;
        exitTimeAbs = false;
    }

    public override void OnEnter()
    {
        if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
        {
            Finish();
            return;
        }
        
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();

        startTime = Time.time;
        inputOk = false;
        eventTriggered = false;
        inputCtrl.Input += onInput;
        animationCtrl.AnimationComplete += onAnimationComplete;

        // With a window starting at zero, the buffer is checked right away rather than only on the
        // next Input event.
        if (fromTime.Value <= 0)
        {
            checkInput();
        }
    }

    /// <summary>
    /// Exit unsubscribes the handlers before the deny check, so none stay attached.
    /// </summary>
    public override void OnExit()
    {
        // inputCtrl is null when OnEnter returned early on the deny check.
        if (inputCtrl != null) inputCtrl.Input -= onInput;
        animationCtrl.AnimationComplete -= onAnimationComplete;

        if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
        {
            Finish();
            return;
        }
    }

    public override void OnUpdate()
    {
        if (playerCtrl.insidePromptTrigger && input == InputManager.InputAction.Punch)
        {
            Finish();
            return;
        }

        if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
        {
            Finish();
            return;
        }
        
        if (waitAnimationEnd.Value && inputOk && !eventTriggered)
        {
            // This is the fraction of the clip played; for example, time 0.45 over endTime 0.6
            // gives 0.75, which passes an exitTime of 0.7.
            var time = animationCtrl.time / animationCtrl.endTime;

            if (time >= exitTime.Value)
            {
                triggerEvent();
            }
        }
    }

    private void onAnimationComplete()
    {
        // A fallback for when the clip completes before an update sees exitTime reached;
        // eventTriggered keeps both paths from sending.
        if (waitAnimationEnd.Value && inputOk && !eventTriggered)
        {
            triggerEvent();
        }
    }

    private void onInput(InputEntry inputEntry)
    {
        checkInput();
    }


    private void checkInput()
    {
        if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
        {
            Finish();
            return;
        }
        
        if (inputOk) return;

        var inputs = inputCtrl.peekInputs(1, inputType);
        var entry = inputs.SingleOrDefault();

        if (entry != null)
        {
            var correctInput = entry.inputName == input.ToString();
            var correctType = entry.type == inputType;
            // With startTime 10.0 and an entry at 10.25, t is 0.25, inside a 0.1 to 0.4 window.
            var t = entry.time - startTime;
            var before = t < fromTime.Value;
            var after = t > toTime.Value;
            var ad = (AxisDirection) axisDirection.Value;
            // Negative needs a value below zero, Positive a value above zero, and Both accepts any
            // value, while Null never matches.
            var correctAxis = (ad == AxisDirection.Negative && entry.value < 0) ||
                              ad == AxisDirection.Positive && entry.value > 0 ||
                              ad == AxisDirection.Both;

            if (correctInput && correctType && !before && !after && correctAxis)
            {
                inputCtrl.popInput(inputType);
                conditionVerified();
            }
            else if (after)
            {
                // An entry later than toTime ends the listener, while an early or mismatched one
                // leaves it waiting.
                Finish();
            }
        }
    }

    public void conditionVerified()
    {
        // When not waiting for the animation, the event goes out now; otherwise inputOk arms the
        // update and completion paths.
        if (!waitAnimationEnd.Value)
        {
            triggerEvent();
        }
        inputOk = true;
    }

    private void triggerEvent()
    {
        // A false condition variable finishes without sending, and with checkCondition off the
        // test is skipped.
        if (checkCondition && !booleanConditionVariable.Value)
        {
            Finish();
            return;
        }
        
        Fsm.Event(inputEvent);
        eventTriggered = true;
        Finish();
    }
}
