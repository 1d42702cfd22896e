/*
 * Checks input once on entering the state. It sends inputEvent when Tech, Gadget and up are all
 * held and the animation's normalized time has reached fromTime, and otherwise sends
 * fallbackEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
  public class SpecialMoveInputListener : PlayerStateAction
  {
    public FsmEvent inputEvent;
    public FsmEvent fallbackEvent;
    public FsmFloat fromTime;
    public FsmFloat toTime;
    
    private BaseInputController _inputCtrl;
    
    public override void Reset()
    {
      fromTime = 0;
      toTime = 1;
    }

    public override void OnEnter()
    {
      Init();
      CheckInput();
    }

    private void Init()
    {
      _inputCtrl = playerCtrl.GetComponentInChildren<BaseInputController>();
    }

    private void CheckInput()
    {
      bool techPressed = _inputCtrl.getInput(InputManager.InputAction.Tech) > 0f;
      bool gadgetPressed = _inputCtrl.getInput(InputManager.InputAction.Gadget) > 0f;
      bool upPressed = _inputCtrl.getInput(InputManager.InputAction.MoveVertical) > 0f;
      float timePerc = animationCtrl.normalizedTime;
      // This flag is true while the animation is still before fromTime. For example, with fromTime
      // 0.3 and a normalized time of 0.2, fallbackEvent is sent even when all three inputs are
      // held.
      bool normalizedTime = timePerc < fromTime.Value;
      bool condition = techPressed && gadgetPressed && upPressed && !normalizedTime;
      Fsm.Event((condition) ? inputEvent : fallbackEvent);
    }
  }
}
