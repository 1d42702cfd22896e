/*
 * Shifts the player by a fixed offset once the state's animation has completed, then finishes. If
 * the state contains any PlayAnimation action, it first waits for AnimationStart and only then
 * listens for AnimationAfterComplete, so a completion arriving before the new animation starts is
 * ignored. Otherwise it listens for AnimationAfterComplete straight away.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class ApplyRootMotion : PlayerStateAction
{
	public FsmVector3 positionOffset;

	public override void Reset()
	{
		positionOffset = null;
	}

	public override void OnEnter()
	{
		// Despite its name, this flag is true when a PlayAnimation action is present.
		bool noAnimationsInState =
			State.Actions.Where(action => action is PlayAnimation).Any();
		
		if (noAnimationsInState)
			animationCtrl.AnimationStart += onAnimationStart;
		else
			animationCtrl.AnimationAfterComplete += onAnimationAfterComplete;
	}

	public override void OnExit()
	{
		// Both handlers are removed because either one may still be subscribed when the state
		// exits.
		animationCtrl.AnimationStart -= onAnimationStart;
		animationCtrl.AnimationAfterComplete -= onAnimationAfterComplete;
	}

	private void onAnimationStart()
	{
		animationCtrl.AnimationAfterComplete += onAnimationAfterComplete;
		animationCtrl.AnimationStart -= onAnimationStart;
	}

	private void onAnimationAfterComplete()
	{
		playerCtrl.transform.position += positionOffset.Value;
		Finish();
	}
}
