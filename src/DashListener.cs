/*
 * Turns a recent horizontal tap into a dash. It checks on enter, every frame and on each new input
 * that the newest tap is a horizontal move or dash tap younger than maxDelay and matches the
 * direction of the input still held. On success it consumes the tap, faces that way, fires
 * inputEvent and finishes. It finishes without an event once no horizontal input is held.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

[ActionCategory("ZalveLor/Movement")]
public class DashListener : PlayerStateAction
{
    public FsmEvent inputEvent;
    public FsmFloat maxDelay;

    protected BaseInputController inputCtrl;

    public override void Reset()
	{
		maxDelay = 0.2f;
		inputEvent = null;
    }

    public override void OnEnter()
    {
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        inputCtrl.Input += OnInput;
        CheckInput();
    }

    public override void OnUpdate()
    {
        CheckInput();
    }

    public override void OnExit()
    {
        inputCtrl.Input -= OnInput;
    }

    private void OnInput(InputEntry inputEntry)
    {
        CheckInput();
    }

    private void CheckInput()
    {
        var peeked = inputCtrl.peekInputs(1, InputEntry.Type.Tap);
        // A null result from peekInputs is treated as no tap.
        var inputEntry = peeked == null ? null : peeked.SingleOrDefault();
        if (inputEntry != null)
        {
            // Example: tap at 4.90 and now 5.05 gives a delay of 0.15, in time for the default
            // 0.2.
            var delay = Time.time - inputEntry.time;
            var hmove = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
            var hdash = inputCtrl.getInput(InputManager.InputAction.DHorizontal);
            // Reached only when a tap is pending; letting go of both axes ends the listener
            // without a dash.
            if (hdash == 0 && hmove == 0)
            {
                Finish();
                return;
            }
            var isMove = inputEntry.inputName == InputManager.InputAction.MoveHorizontal.ToString();
            var isDash = inputEntry.inputName == InputManager.InputAction.DHorizontal.ToString();
            var inTime = delay < maxDelay.Value;
            // The product is positive only when both have the same sign, such as a tap of +1 with
            // +0.7 held; zero held gives false.
            var sameMove = inputEntry.value * hmove > 0;
            var sameDash = inputEntry.value * hdash > 0;
            // The dash axis decides facing whenever it is nonzero.
            var input = hdash == 0 ? hmove : hdash;

            if ((isMove || isDash) && inTime && (sameMove || sameDash))
            {
                // Popped so the same tap cannot trigger again.
                inputCtrl.popInput(InputEntry.Type.Tap);
                playerCtrl.facingRight = input > 0;
                Fsm.Event(inputEvent);
                Finish();
            }
        }
    }
}
