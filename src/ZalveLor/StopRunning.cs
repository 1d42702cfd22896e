/*
 * After stopRunningDelay seconds, turns off the player's dash and finishes the action. Leaving the
 * state earlier stops the waiting coroutine, so the dash is left on.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
  public class StopRunning : PlayerStateAction
  {
    public FsmFloat stopRunningDelay;

    private float _hInput;
    private Coroutine _runStopper;

    public override void OnEnter()
    {
      // The coroutine runs on the player controller, so OnExit has to stop it through that same
      // controller.
      _runStopper = playerCtrl.StartCoroutine(SetIsRunning());
    }

    public override void OnExit()
    {
      if (_runStopper != null)
      {
        playerCtrl.StopCoroutine(_runStopper);
      }
    }

    private IEnumerator SetIsRunning()
    {
      yield return new WaitForSeconds(stopRunningDelay.Value);
      _hInput = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
      playerCtrl.DashCtrl.DashActive = false;
      _runStopper = null;
      Finish();
    }
  }
}
