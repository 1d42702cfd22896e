/// <summary>
/// Raises finishEvent once the animation clock reaches a threshold, checked on entry and on every
/// update.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class WaitAnimationTime : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmFloat time;
    public bool timeAbs = false;
    public HutongGames.PlayMaker.FsmEvent finishEvent;

    public override void Reset()
    {
        time = 1.0f;
        timeAbs = false;
        finishEvent = null;
    }

    public override void OnEnter()
    {
        checkTime();
    }

    public override void OnUpdate()
    {
        checkTime();
    }

    private void checkTime()
    {
        // time is in seconds when timeAbs is set and otherwise a fraction of endTime: 0.5 with
        // endTime 2 waits until time 1.
        var min = timeAbs ? time.Value : time.Value * animationCtrl.endTime;
        if (animationCtrl.time >= min)
        {
            Fsm.Event(finishEvent);
            Finish();
        }
    }
}
