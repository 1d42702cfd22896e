/// <summary>
/// Waits for an animation start, then routes to okEvent when the current animation's name equals
/// animationName and to elseEvent otherwise, and finishes.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class WaitAnimationStart : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmString animationName;
    public HutongGames.PlayMaker.FsmEvent okEvent;
    public HutongGames.PlayMaker.FsmEvent elseEvent;

    public override void Reset()
    {
        animationName = "IDLE_COMBAT_MODE";
        okEvent = null;
        elseEvent = null;
    }

    public override void OnEnter()
    {
        animationCtrl.AnimationStart += onAnimationStart;
        // A time at or below 0 means the current animation has just begun, so it is checked now
        // instead of waiting for the next AnimationStart.
        if (animationCtrl.time <= 0)
        {
            CheckAnimation(animationCtrl.currAnimation);
            return;
        }
    }

    public override void OnExit()
    {
        animationCtrl.AnimationStart -= onAnimationStart;
    }

    private void onAnimationStart()
    {
        CheckAnimation(animationCtrl.currAnimation);
    }

    private void CheckAnimation(string animationName)
    {
        if (animationName == this.animationName.Value)
        {
            Fsm.Event(okEvent);
        }
        else
        {
            Fsm.Event(elseEvent);
        }
        Finish();
    }
}
