/*
 * Watches for punch and jump held together inside a normalized animation window and, once both are
 * seen, sends grabEvent to the FSM. Input events run CheckInput, and so does entry when fromTime
 * is not above zero. When waitAnimationEnd is set, AnimationComplete and the per-frame update send
 * the event later instead. The _inputOk and _eventTriggered flags are cleared on entry and shared
 * by every callback. Subscriptions made in OnEnter are removed in OnExit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class JGListener : PlayerStateAction
{
    public FsmEvent grabEvent;
    public FsmBool waitAnimationEnd;
    public FsmFloat fromTime;
    public FsmFloat toTime;
    public FsmFloat exitTime;

    // State behavior
    protected BaseInputController inputCtrl;

    private bool _inputOk;
    private bool _eventTriggered;

    public override void Reset()
    {
        fromTime = 0f;
        toTime = 1f;
    }

    public override void OnEnter()
    {
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        _inputOk = _eventTriggered = false;
        inputCtrl.Input += OnInput;
        animationCtrl.AnimationComplete += OnAnimationComplete;
        if (fromTime.Value <= 0f)
        {
            CheckInput();
        }
    }
    
    void OnInput(InputEntry inputEntry)
    {
        CheckInput();
    }

    public override void OnExit()
    {
        inputCtrl.Input -= OnInput;
        animationCtrl.AnimationComplete -= OnAnimationComplete;
    }

    void OnAnimationComplete()
    {
        if (waitAnimationEnd.Value && _inputOk && !_eventTriggered)
        {
            TriggerEvent();
        }
    }

    public override void OnUpdate()
    {
        // With waitAnimationEnd set, verified input fires at exitTime; for example exitTime 0.8
        // fires at 80% of the clip.
        if (waitAnimationEnd.Value && _inputOk)
        {
            float animationTime = animationCtrl.time / animationCtrl.endTime;
            if (animationTime >= exitTime.Value)
            {
                TriggerEvent();
            }
        }
    }

    // Private functions
    private void CheckInput()
    {
        // Once a press has been verified, later input events are ignored so the decision cannot be
        // reversed.
        if (_inputOk) { return; }

        bool punch = inputCtrl.getInput(InputManager.InputAction.Punch) > 0f;
        bool jump = inputCtrl.getInput(InputManager.InputAction.Jump) > 0f;
        float t = animationCtrl.normalizedTime;
        bool beforeFromTime = t < fromTime.Value;
        bool afterToTime = t > toTime.Value;

        // For example, with fromTime 0.2, toTime 0.6 and t 0.4, holding both buttons verifies.
        // Missing a button, or t before fromTime, finishes the action. Both held after toTime
        // matches neither branch, so nothing happens.
        if (punch && jump && !beforeFromTime && !afterToTime)
        {
            ConditionVerified();
        }
        else if (!punch || !jump || beforeFromTime)
        {
            Finish();
        }
    }

    private void ConditionVerified()
    {
        // Without waitAnimationEnd the event fires at once; with it, setting _inputOk leaves
        // firing to OnUpdate or OnAnimationComplete.
        if (!waitAnimationEnd.Value)
        {
            TriggerEvent();
        }
        _inputOk = true;
    }

    void TriggerEvent()
    {
        Fsm.Event(grabEvent);
        _eventTriggered = true;
        Finish();
    }
}
