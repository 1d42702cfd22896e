/*
 * Starts a bomb's animation by firing the "Activate" trigger on the first Animator found under the
 * bomb object, then finishes the action at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using ZalveLor;

[ActionCategory("ZalveLor/Gate")]
public class TriggerBomb : FsmStateAction {

	[CheckForComponent(typeof(AccessCard))]
	public FsmGameObject bomb;
	
	public override void Reset() {
		bomb = null;
	}

	public override void OnEnter() {
		var animator = bomb.Value.GetComponentInChildren<Animator>();
		animator.SetTrigger("Activate");

		Finish();
	}
}
