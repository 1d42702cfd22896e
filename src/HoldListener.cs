using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class HoldListener : PlayerStateAction
{
    public InputManager.InputAction input;
    public FsmEvent holdEvent;
    public FsmEvent releaseEvent;
    public FsmFloat fromTime;
    public FsmFloat toTime;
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

    /// <summary>
    /// Input and animation time are checked only from the first update, not on enter.
    /// </summary>
    public override void OnUpdate()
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

        // normalizedTime is compared with fromTime and toTime.
        var time = animationCtrl.normalizedTime;
        var before = time < fromTime.Value;
        var after = time > toTime.Value;

        // No input, or a time before fromTime, sends releaseEvent; otherwise holdEvent is sent
        // unless the time is past toTime.
        if (inputCtrl.getInput(input) == 0 || before)
        {
            Fsm.Event(releaseEvent);
        }
        else if (!before && !after)
        {
            Fsm.Event(holdEvent);
        }
    }
}
