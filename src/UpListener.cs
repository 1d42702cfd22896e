/*
 * After an optional delay, reads the Tech button (or Kick when isKick is set) and the vertical
 * axis each frame, and chooses between an uppercut event and a duck-release event.
 */
using HutongGames.PlayMaker;

using UnityEngine;

[ActionCategory("ZalveLor")]

public class UpListener : PlayerStateAction
{
    public FsmEvent uppercutEvent;
    public FsmEvent duckReleaseEvent;
    public FsmFloat delay;
    public FsmBool isKick;

    protected BaseInputController inputCtrl;
    private float _beginTime;

    public override void Reset()
    {
        isKick = false;
    }

    public override void OnEnter()
    {
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        // A delay of zero or less checks input straight away on entry. After that, OnUpdate checks
        // each frame once Time.time minus _beginTime reaches delay.
        if (delay.Value<=0)
        {
            checkInput();
        }
        _beginTime = Time.time;
    }

    public override void OnUpdate()
    {
        if ((Time.time-_beginTime)>= delay.Value)
        {
            checkInput();
        }
    }


    private void checkInput()
    {
        bool up = inputCtrl.getInput(isKick.Value ? InputManager.InputAction.Kick : InputManager.InputAction.Tech) > 0;
        float vertical = inputCtrl.getInput(InputManager.InputAction.MoveVertical);

        // Pressed with vertical above 0.3 sends uppercutEvent. Released with vertical above -0.3,
        // for example a neutral stick or -0.1, sends duckReleaseEvent. Pressed without enough up,
        // or released while the stick is still below -0.3, sends nothing.
        if (up && vertical > 0.3f)
        {
            Fsm.Event(uppercutEvent);
        }
        else if (!up && vertical > -0.3f)
        {
            Fsm.Event(duckReleaseEvent);
        }
    }
}
