/*
 * Detects a down-then-up uppercut motion. Holding Tech with the stick below -0.3 charges the move.
 * Punch with the stick above 0.3 then sends uppercutEvent while the charge is live and the
 * animation's normalized time has reached fromTime. The charge lives in charged and chargeTime,
 * which are cleared on each entry and updated every frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]

public class UppercutListener : PlayerStateAction
{
    public FsmEvent uppercutEvent;

    public FsmFloat fromTime;
    public FsmFloat toTime;

    /// <summary>
    /// True between a charging frame and the moment chargeTime runs out. The uppercut branch
    /// requires it.
    /// </summary>
    private bool charged = false;
    private float chargeTime = 0f;

    protected BaseInputController inputCtrl;

    public override void Reset()
    {
        fromTime = 0.0f;
        toTime = 1.0f;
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


    private void checkInput()
    {
        bool punched = inputCtrl.getInput(InputManager.InputAction.Punch) > 0;
        bool kicked = inputCtrl.getInput(InputManager.InputAction.Tech) > 0;
        float vertical = inputCtrl.getInput(InputManager.InputAction.MoveVertical);

        // Read from animationCtrl each frame, so fromTime and toTime are fractions of the current
        // animation, where 0 is its start and 1 is one full pass.
        float normalizedAnimationTime = animationCtrl.normalizedTime;

        bool tooEarly = normalizedAnimationTime < fromTime.Value;
        bool tooLate = normalizedAnimationTime > toTime.Value;

        if (punched && vertical > 0.3f && !tooEarly && charged)
        {
            Fsm.Event(uppercutEvent);
        }
        else if (kicked && vertical < -0.3f)
        {
            charged = true;
            // Each charging frame restarts a 0.1 second window. Once Tech or down is let go,
            // chargeTime falls by Time.deltaTime each frame, so at 60 frames per second the charge
            // lasts about six frames.
            chargeTime = 0.1f;
        }
        else if (charged)
        {
            // Any other input drains the charge, including held down without Tech.
            chargeTime -= Time.deltaTime;
            if (chargeTime<=0f)
            {
                charged = false;
                chargeTime = 0f;
            }
        }
    }
}
