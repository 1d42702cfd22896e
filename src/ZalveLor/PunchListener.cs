/*
 * Punch listener that takes its entry type, timing window, event and waiting behavior from
 * inspector fields and passes them to the base listener through the overridden properties.
 */
namespace ZalveLor
{
  using HutongGames.PlayMaker;

  [ActionCategory("ZalveLor/Input")]
  public class PunchListener : BaseSingleInputListener
  {
    public InputEntry.Type _inputType;
    public FsmFloat _fromTime;
    public FsmFloat _toTime;
    public FsmEvent _inputEvent;
    public FsmBool _waitAnimationEnd;
    public FsmFloat _exitTime;

    /// <summary>
    /// Defaults are Down entries, a window over the whole animation (0 to 1), no waiting and exit
    /// at the animation's end. Because fromTime defaults to 0, the base checks buffered input as
    /// soon as the state is entered.
    /// </summary>
    public override void Reset()
    {
      base.Reset();
      _inputType = InputEntry.Type.Down;
      _fromTime = 0f;
      _toTime = 1f;
      _waitAnimationEnd = false;
      _exitTime = 1f;
    }

    public override InputManager.InputAction input
    {
      get { return InputManager.InputAction.Punch; }
    }

    public override InputEntry.Type inputType
    {
      get { return _inputType; }
    }

    public override float fromTime
    {
      get { return _fromTime.Value; }
    }

    public override float toTime
    {
      get { return _toTime.Value; }
    }

    public override FsmEvent inputEvent
    {
      get { return _inputEvent; }
    }

    public override bool waitAnimationEnd
    {
      get { return _waitAnimationEnd.Value; }
    }

    public override float exitTime
    {
      get { return _exitTime.Value; }
    }
  }
}
