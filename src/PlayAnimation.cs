/*
 * Plays a named animation on the target's AnimationController with the given loop setting, time
 * window and speed, and sends finishEvent when the animation completes. OnEnter subscribes to the
 * controller's AnimationComplete and AnimationAfterComplete events, and OnExit removes both
 * handlers. The finish is sent only when after-complete fires in the same frame as complete.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class PlayAnimation : PlayerStateAction
{
    [CheckForComponent(typeof(PlayerController))] 
    public FsmOwnerDefault target;
    public FsmString name;
    public FsmEvent finishEvent;
    public FsmBool loop;
	public FsmFloat startTime;
	public FsmFloat endTime;
	public bool startTimeAbs;
	public bool endTimeAbs;
    public FsmFloat speed;

    private float _completedAt;

    private PlayerController _target;

    public override void Reset()
    {
        name = null;
        finishEvent = null;
        loop = false;
        speed = 1.0f;
		startTime = 0;
		endTime = 1;
		startTimeAbs = false;
		endTimeAbs = false;
    }

    public override void OnEnter()
    {
        var go = Fsm.GetOwnerDefaultTarget(target);
        _target = go.GetComponent<PlayerController>();

        if (string.IsNullOrEmpty(name.Value)) {
            Debug.LogError(LogTag + "Animation had an empty name, skipping");
            Finish();
            return;
        }

        // Clearing the stamp on each entry keeps a completion time from an earlier entry from
        // matching.
        _completedAt = 0;

        // A missing animation shows up as an ArgumentException, which is logged before the action
        // finishes.
        try {
            _target.AnimationCtrl.setAnimation(name.Value, loop.Value, startTime.Value, endTime.Value, startTimeAbs, endTimeAbs);
        } catch (System.ArgumentException e) {
            Debug.LogError(LogTag + "Animation not found: " + e.StackTrace);
            Finish();
        }

        _target.AnimationCtrl.timeScale = speed.Value;

        _target.AnimationCtrl.AnimationComplete += OnAnimationComplete;
        _target.AnimationCtrl.AnimationAfterComplete += OnAnimationAfterComplete;
    }

	public override void OnExit()
	{
		_target.AnimationCtrl.AnimationComplete -= OnAnimationComplete;
		_target.AnimationCtrl.AnimationAfterComplete -= OnAnimationAfterComplete;		
	}

    void OnAnimationComplete ()
    {
        _completedAt = Time.time;
    }

    void OnAnimationAfterComplete ()
    {
        // Time.time is the same throughout a frame, so this match means both callbacks came in the
        // same frame. If complete was recorded in an earlier frame, no event is sent.
        if (_completedAt == Time.time)
        {
            SendEvent();
        }
    }

    private void SendEvent ()
    {
        Fsm.Event(finishEvent);
        Finish();
    }
}
