/*
 * Moves the fighter's transform by the local position of a named Spine bone, mirrored on x when
 * facing left and masked per axis, so an offset baked into the animation is carried over to the
 * body. The move happens once, either when the animation completes or when the state exits, with
 * each moment gated by its own flag. Finished stops a second application.
 */
using System.Linq;

using UnityEngine;

using Spine;
using Spine.Unity;
using HutongGames.PlayMaker;

using HutongGames.PlayMaker.Actions;



[ActionCategory("ZalveLor")]
public class ApplyBoneMotion : PlayerStateAction
{
	public FsmString boneName;
	public FsmBool filterX;
	public FsmBool filterY;
	public FsmBool filterZ;
	public FsmBool onAnimationComplete;
	public FsmBool onExit;

	override public void Reset ()
	{
		filterX = true;
		filterY = false;
		filterZ = false;
		onAnimationComplete = true;
		onExit = true;
	}

	override public void OnEnter ()
	{
		animationCtrl.AnimationComplete += OnAnimationComplete;
	}

	void OnAnimationComplete ()
	{
		if (onAnimationComplete.Value && !Finished)
		{
			Apply ();
		}
	}

	override public void OnExit ()
	{
		animationCtrl.AnimationComplete -= OnAnimationComplete;
		if (onExit.Value && !Finished)
		{
			Apply ();
		}
	}

	void Apply ()
	{
		var c = playerCtrl.GetComponentInChildren<SkeletonAnimation> ();
		var bone = c.Skeleton.Bones.SingleOrDefault (b => b.Data.Name == boneName.Value);
		
		if (bone == null)
		{
			Debug.LogErrorFormat (LogTag + "Cannot find bone named {0}.", boneName.Value);
			return;
		}

		Vector3 boneLocal = bone.GetLocalPosition();

		// Mirrors x when the fighter faces left; for example, a bone at x 1.5 moves the body 1.5
		// units to the left.
		if (!playerCtrl.facingRight)
		{
			boneLocal.x = -boneLocal.x;
		}

		boneLocal = boneLocal.Mul(new Vector3(filterX.Value ? 1 : 0, filterY.Value ? 1 : 0, filterZ.Value ? 1 : 0));
		// Adds the bone's filtered offset so the fighter's root lands where the animated bone
		// left it.
		playerCtrl.transform.position += boneLocal;
		Finish ();
		// The handler is removed here as well as in OnExit, so further completions in the same
		// state are not handled.
		animationCtrl.AnimationComplete -= OnAnimationComplete;
	}

}
