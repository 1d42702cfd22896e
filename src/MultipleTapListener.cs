/*
 * Counts taps of one chosen input inside a time window measured in seconds from state entry, and
 * sends inputEvent once the count reaches taps. Input events run checkInput, and so does entry
 * when fromTime is not above zero. checkInput peeks the newest queued tap and pops it only when it
 * matches. With waitAnimationEnd set, reaching the count only sets inputOk. OnUpdate at exitTime
 * or AnimationComplete then sends the event, and eventTriggered prevents a second send.
 */
using System;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class MultipleTapListener : PlayerStateAction
{
    public InputManager.InputAction input;
    public FsmInt taps;
    public FsmFloat fromTime;
    public FsmFloat toTime;
    public bool     fromTimeAbs;
    public bool     toTimeAbs;
    public FsmEvent inputEvent;
    public FsmBool  waitAnimationEnd;
    public FsmFloat exitTime;
    public bool     exitTimeAbs;

    // Private variables
    private float startTime;
    private bool inputOk;
    private bool eventTriggered;
    /// <summary>
    /// Number of matching taps popped since entry; OnEnter resets it to zero.
    /// </summary>
    private int tapCount;

    // State behavior
    protected BaseInputController inputCtrl;

    public override void Reset()
    {
        taps = 3;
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
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        startTime = Time.time;
        inputOk = false;
        eventTriggered = false;
        tapCount = 0;
        inputCtrl.Input += onInput;
        animationCtrl.AnimationComplete += onAnimationComplete;

        if (fromTime.Value <= 0f)
        {
            checkInput();
        }
    }

    public override void OnExit()
    {
        inputCtrl.Input -= onInput;
        animationCtrl.AnimationComplete -= onAnimationComplete;
    }

    public override void OnUpdate()
    {
        if (waitAnimationEnd.Value && inputOk && !eventTriggered)
        {
            // Compares played time over endTime against exitTime, so an exitTime of 1 waits for
            // the end of the clip.
            float animationTime = animationCtrl.time / animationCtrl.endTime;
            if (animationTime >= exitTime.Value)
            {
                triggerEvent();
            }
        }
    }

    private void onAnimationComplete()
    {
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
        if (inputOk) { return; }

        var inputs = inputCtrl.peekInputs(1, InputEntry.Type.Tap);

        InputEntry inputEntry = inputs.SingleOrDefault();
        if (inputEntry != null)
        {
            bool correctInput = inputEntry.inputName == input.ToString();
            bool correctType  = inputEntry.type == InputEntry.Type.Tap;
            // The window uses seconds since OnEnter. With fromTime 0 and toTime 1, a tap 0.5 s in
            // counts, and one 1.2 s in finishes the action.
            float inputTime = inputEntry.time - startTime;
            bool beforeFromTime = inputTime < fromTime.Value;
            bool afterToTime    = inputTime > toTime.Value;

            // A tap of another input inside the window is left queued and is not counted.
            if (correctInput && correctType && !beforeFromTime && !afterToTime)
            {
                inputCtrl.popInput(InputEntry.Type.Tap);

                tapCount++;
                if (tapCount >= taps.Value)
                {
                    // Without waitAnimationEnd the event is sent and the action finished right
                    // away; inputOk is still set, so later taps are ignored.
                    if (!waitAnimationEnd.Value)
                    {
                        Fsm.Event(inputEvent);
                        Finish();
                    }

                    inputOk = true;
                }
            }
            else if (afterToTime)
            {
                Finish();
            }
        }
    }

    void triggerEvent()
    {
        Fsm.Event(inputEvent);
        eventTriggered = true;
        Finish();
    }
}
