/*
 * Shows the assigned Animator's GameObject while the state is active: it activates the object on
 * enter and deactivates it on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class PlayAnimator : FsmStateAction
{
	public Animator animator;

	public override void OnEnter()
	{
		animator.gameObject.SetActive(true);
	}

	public override void OnExit()
	{
        animator.gameObject.SetActive(false);
	}
}
