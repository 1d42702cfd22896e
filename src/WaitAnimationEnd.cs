/// <summary>
/// Raises finishEvent once the player's current animation ends. It fires on the completion
/// callback, or, when after is true, on the after-complete callback in the same frame. The handlers
/// are attached on entry and removed on exit.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class WaitAnimationEnd : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmEvent finishEvent;
    public HutongGames.PlayMaker.FsmBool after;
    private float _completedAt;

    public override void Reset()
    {
        finishEvent = null;
        after = true;
    }

    public override void OnEnter()
    {
        _completedAt = 0;
        // The animation is already at or past its end, so the event fires now without subscribing.
        if (animationCtrl.time >= animationCtrl.endTime)
        {
            SendEvent();
            return;
        }
        animationCtrl.AnimationComplete += OnAnimationComplete;
        animationCtrl.AnimationAfterComplete += OnAnimationAfterComplete;
    }

    public override void OnExit()
    {
        animationCtrl.AnimationComplete -= OnAnimationComplete;
        animationCtrl.AnimationAfterComplete -= OnAnimationAfterComplete;
    }

    private void OnAnimationComplete()
    {
        _completedAt = UnityEngine.Time.time;
        if (!after.Value) SendEvent();
    }

    private void OnAnimationAfterComplete()
    {
        // _completedAt is reset to 0 on entry, so after-complete fires the event only when
        // complete ran earlier in this same frame.
        var isSameFrame = _completedAt == UnityEngine.Time.time;
        if (after.Value && isSameFrame) SendEvent();
    }

    private void SendEvent()
    {
        Fsm.Event(finishEvent);
        Finish();
    }
}
