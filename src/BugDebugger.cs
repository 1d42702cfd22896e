/*
 * Logs one player's state lifecycle: entry, exit, each non-system event and the animation
 * completion callbacks, each prefixed with the player and state names. AnimationAfterComplete is
 * logged only when it arrives at the same Time.time as the latest AnimationComplete, that is,
 * within the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class BugDebugger : PlayerStateAction
{
	private float _completedAt;

	private string Log
	{
		get { return string.Format("{0} - {1} - ", playerCtrl.name, State.Name); }
	}
	
	public override void OnEnter()
	{
		_completedAt = 0;
		Debug.LogFormat(Log + "OnEnter");
		animationCtrl.AnimationComplete += onAnimationComplete;
		animationCtrl.AnimationAfterComplete += onAnimationAfterComplete;
	}

	public override void OnExit()
	{
		Debug.LogFormat(Log + "OnExit");
		animationCtrl.AnimationComplete -= onAnimationComplete;
		animationCtrl.AnimationAfterComplete -= onAnimationAfterComplete;
	}

	public override bool Event(FsmEvent fsmEvent)
	{
		if(!fsmEvent.IsSystemEvent)
			Debug.LogFormat(Log + "Event: {0}", fsmEvent.Name);
	
		bool isSystemEvent = fsmEvent.IsApplicationEvent;
		// Logging has no effect on handling; the base class decides the return value.
		return base.Event(fsmEvent);
	}

	void onAnimationComplete()
	{
		// The stamp lets onAnimationAfterComplete tell whether the completion happened in the
		// current frame.
		_completedAt = Time.time;
		Debug.LogFormat(Log + "OnAnimationComplete");
	}

	void onAnimationAfterComplete()
	{
		if(_completedAt == Time.time)
			Debug.LogFormat(Log + "OnAnimationAfterComplete");
	}
}
