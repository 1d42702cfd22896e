/*
 * Each frame, starting with the entering one, this reads the player's Grab input and sends
 * grabEvent while it is above zero or noGrabEvent otherwise. When denyIfFatalityWeapon is set and
 * a fatality weapon is held, the action finishes instead.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class GrabListener : PlayerStateAction
{
    public FsmEvent grabEvent;
    public FsmEvent noGrabEvent;
    public FsmBool debug = false;
    public FsmBool denyIfFatalityWeapon;

    protected BaseInputController inputCtrl;

    public override void Reset()
    {
        grabEvent = null;
        noGrabEvent = null;
    }

    public override void OnEnter()
    {
        // Fetched before the first check, since CheckInput reads it.
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        CheckInput();
    }

    public override void OnUpdate()
    {
        CheckInput();
    }

    private void CheckInput()
    {
        if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
        {
            Finish();
            return;
        }

        var grabInput = inputCtrl.getInput(InputManager.InputAction.Grab);

        Fsm.Event(grabInput > 0f ? grabEvent : noGrabEvent);
    }
}
