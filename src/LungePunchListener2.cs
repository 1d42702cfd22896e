/*
 * Polls input on entry and on each frame for a charge-then-strike motion. Tech with the stick held
 * backward charges for 0.1 seconds. Punch with the stick forward while charged sends uppercutEvent
 * once the animation has reached fromTime.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class LungePunchListener2 : PlayerStateAction
{
    public FsmEvent uppercutEvent;
    public FsmFloat fromTime, toTime;

    // Private variables
    private bool charged;
    private float chargeTime;

    // State behavior
    protected BaseInputController inputCtrl;

    public override void Reset()
    {
        fromTime = 0f;
        toTime = 1f;
    }

    public override void OnEnter()
    {
        charged = false;
        chargeTime = 0f;
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        checkInput();
    }

    public override void OnUpdate()
    {
        checkInput();
    }

    // Private functions
    private void checkInput()
    {
        bool punch = inputCtrl.getInput(InputManager.InputAction.Punch) > 0f;
        bool tech  = inputCtrl.getInput(InputManager.InputAction.Tech) > 0f;
        float move = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
        // Mirrors the stick so that positive always points toward the facing side; when facing
        // left, a raw 0.5 becomes -0.5, a backward push.
        if (!playerCtrl.facingRight) { move = -move; }

        float time = animationCtrl.normalizedTime;
        bool beforeFromTime = time < fromTime.Value;

        if (punch && move > 0.3f && !beforeFromTime && charged)
        {
            Fsm.Event(uppercutEvent);
        }
        else if (tech && move < -0.3f)
        {
            charged = true;
            chargeTime = 0.1f;
        }
        else if (charged)
        {
            // With neither motion, the charge decays by frame time. Holding tech backward keeps
            // resetting it to 0.1, so it lasts about 0.1 s after release.
            chargeTime -= Time.deltaTime;
            if (chargeTime <= 0f)
            {
                charged = false;
                chargeTime = 0f;
            }
        }
    }
}
