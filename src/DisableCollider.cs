/*
 * Disables the given collider while the state is active and re-enables it on exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DisableCollider : PlayerStateAction {
	public Collider collider;

	public override void OnEnter()
	{
		collider.enabled = false;
	}

	public override void OnExit(){
		collider.enabled = true;
	}
}
