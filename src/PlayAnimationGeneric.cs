/*
 * Plays a named animation on the first AnimationController found on the owner or its children.
 * When the controller raises AnimationAfterComplete, it sends finishEvent and finishes. Without a
 * controller, OnEnter and OnExit both return early, and the action stays active until the state is
 * left.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class PlayAnimationGeneric : FsmStateAction
{
    public FsmString name;
    public FsmEvent finishEvent;
    public FsmBool loop;
	public FsmFloat startTime;
	public FsmFloat endTime;
	public bool startTimeAbs;
	public bool endTimeAbs;
    public FsmFloat speed;

    private AnimationController _animationCtrl; 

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
        _animationCtrl = Owner.GetComponentInChildren<AnimationController>();
        if (_animationCtrl == null) {
            return;
        }

        _animationCtrl.setAnimation(name.Value, loop.Value, startTime.Value, endTime.Value, startTimeAbs, endTimeAbs);
        _animationCtrl.timeScale = speed.Value;

        // Unlike PlayAnimation, the finish is sent on every after-complete callback, with no
        // same-frame check against AnimationComplete.
        _animationCtrl.AnimationAfterComplete += OnAnimationAfterComplete;
    }

	public override void OnExit()
	{
        if (_animationCtrl == null) {
            return;
        }
        _animationCtrl.AnimationAfterComplete -= OnAnimationAfterComplete;		
	}

    void OnAnimationAfterComplete ()
    {
        Fsm.Event(finishEvent);
        Finish();
    }
}
