/*
 * Detects a lunge punch, which is a horizontal-move tap followed by a punch press. The input
 * controller's Input event is subscribed on entry and removed on exit, and every input reruns the
 * check. The check also runs immediately on entry when fromTime is zero or less. On a match the
 * tap and two down inputs are popped so they cannot trigger again, then the event is sent and the
 * action finishes.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class LungePunchListener : PlayerStateAction
{
    private const float TAP_OFFSET = 0.2f; // Maximum time after the tap that the punch can be pressed

    public FsmEvent inputEvent = null;
    
    public FsmFloat fromTime;
    
    protected BaseInputController inputCtrl = null;


    public override void Reset()
    {
        fromTime = 0;
        inputEvent = null;
    }

    public override void OnEnter()
    {
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        inputCtrl.Input += onInput;

        if (fromTime.Value <= 0)
            checkInput();
    }

    public override void OnExit()
    {
        inputCtrl.Input -= onInput;
    }

    private void onInput(InputEntry inputEntry)
    {
        checkInput();
    }

    private void checkInput()
    {
        // SingleOrDefault over a single peeked tap gives that entry, or null when none is queued.
        InputEntry tapInput = inputCtrl.peekInputs(1, InputEntry.Type.Tap).SingleOrDefault();
        if (tapInput != null)
        {
            bool isValidTapDirection = ( tapInput.inputName == InputManager.InputAction.MoveHorizontal.ToString() );
            // The tap counts only while it is younger than TAP_OFFSET; for example, a tap at 10.0
            // is still valid at 10.15 but not at 10.2.
            bool isValidTime = ( Time.time - tapInput.time < TAP_OFFSET );

            if ( isValidTapDirection && isValidTime )
            {
                System.Collections.Generic.IEnumerable<InputEntry> downInputs = inputCtrl.peekInputs(2, InputEntry.Type.Down);

                InputEntry moveInputAfterTap = downInputs.FirstOrDefault(i => ( i.inputName == InputManager.InputAction.MoveHorizontal.ToString() && i.time > tapInput.time ));
                InputEntry punchInputAfterTap = downInputs.FirstOrDefault(i => ( i.inputName == InputManager.InputAction.Punch.ToString() && i.time > tapInput.time ));

                // The product of the two values is positive when the later move points the same
                // way as the tap, for example 1 * 1, and then no lunge is fired.
                bool isSameAsTap = moveInputAfterTap != null && moveInputAfterTap.value * tapInput.value > 0; // For changing button without releasing it

                if ( !isSameAsTap && punchInputAfterTap != null)
                {
                    inputCtrl.popInput(InputEntry.Type.Tap);
                    inputCtrl.popInput(InputEntry.Type.Down);
                    inputCtrl.popInput(InputEntry.Type.Down);

                    Fsm.Event(inputEvent);
                    Finish();
                }
            }
        }
    }
}
