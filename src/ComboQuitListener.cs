/*
 * Lets the player quit a combo with any movement input, but only inside a time window of the
 * current animation. Before firing quitEvent it can turn the player toward the horizontal input.
 * Each bound of the window reads normalized or absolute animation time, as its flag selects.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class ComboQuitListener : PlayerStateAction
{
    protected BaseInputController inputCtrl;
    public FsmEvent quitEvent;
    public FsmBool updateFacing;
    public bool fromTimeAbs;
    public FsmFloat fromTime;
    public bool toTimeAbs;
    public FsmFloat toTime;

    public override void Reset()
    {
        quitEvent = null;
        updateFacing = true;
        fromTime = 0.0f;
        toTime = 1.0f;
        fromTimeAbs = false;
        toTimeAbs = false;
    }

    public override void OnEnter()
    {
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
    }

    public override void OnUpdate()
    {
        // The bounds can mix units. With the defaults 0 and 1 on normalized time, input is checked
        // at 0.5 and ignored at 1.2.
        float time = fromTimeAbs ? animationCtrl.time : animationCtrl.normalizedTime;
        float endTime = toTimeAbs ? animationCtrl.time : animationCtrl.normalizedTime;
        bool early = time < fromTime.Value;
        bool late = endTime > toTime.Value;
        if (early || late) return;
        float input = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
        float vertical = inputCtrl.getInput(InputManager.InputAction.MoveVertical);
        bool oppositePreviousInput = playerCtrl.facingRight == input > 0;
        // Facing changes before the event fires, so the next state starts in the new direction.
        if (updateFacing.Value && Mathf.Abs(input) > 0) playerCtrl.facingRight = input > 0;
        if (Mathf.Abs(input) > 0 || Mathf.Abs(vertical) > 0) Fsm.Event(quitEvent);
    }
}
