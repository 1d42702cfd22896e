/*
 * Turns holding down (vertical input below -0.5) into a fastfall during a timed window after the
 * state starts. Holding down while still before fromTime finishes the action with no fastfall.
 * Holding it between fromTime and toTime, without Tech held, sets _canSetVelocity. From then on,
 * every update forces the vertical velocity to -maxVerticalVelocity.
 */
namespace ZalveLor
{
  using HutongGames.PlayMaker;
  using UnityEngine;

  public class FastfallListener : PlayerStateAction
  {
    public FsmFloat fromTime;
    public FsmFloat toTime;
    public FsmFloat maxVerticalVelocity;

    private float _startTime;
    private float _oldY;
    private bool _canSetVelocity;
    private bool _canFastfall = true;
    private bool _tooSoon = true;
    private bool _tooLate;
    private bool _verticalWasAlreadyNegative;

    public override void OnEnter()
    {
      _startTime = Utilities.GetCurrentGameTime();
      _canSetVelocity = false;
      CheckAlreadyPressed();
    }

    public override void OnUpdate()
    {
      // Runs before CheckInput, so it sees _tooSoon as the previous check computed it.
      CheckAlreadyPressed();
      CheckInput();

      if (_canSetVelocity)
      {
        var velocity = playerCtrl.rigidbody.velocity;
        velocity.y = -maxVerticalVelocity.Value;
        playerCtrl.rigidbody.velocity = velocity;
      }
    }

    private void CheckAlreadyPressed()
    {
      if (InputWasAlreadyPressed())
      {
        _canFastfall = false;
        Finish();
      }
    }

    private bool InputWasAlreadyPressed()
    {
      return VerticalInputOk() && _tooSoon;
    }

    private bool VerticalInputOk()
    {
      var input = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveVertical);
      return input < -.5f;
    }

    private void CheckInput()
    {
      var elapsedTime = Utilities.GetElapsedTimeSince(_startTime);
      // Example: with fromTime 0.1 and toTime 0.4, down at 0.05 s finishes the action on the next
      // update. Down at 0.2 s starts the fastfall, which then continues past 0.4 s.
      _tooSoon = elapsedTime < fromTime.Value;
      _tooLate = elapsedTime > toTime.Value;

      var isTech = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Tech) > 0f;
      var inputOk = VerticalInputOk();

      if (!_tooSoon && !_tooLate && inputOk && !_canSetVelocity && !isTech)
      {
        // Nothing in this action sets the flag back to false, so the fastfall is not undone by
        // releasing down.
        _canSetVelocity = true;
      }
    }
  }
}
