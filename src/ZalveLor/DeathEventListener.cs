/*
 * Sends the configured event when the owner target's PlayerController reports death. It listens
 * only between entering and leaving the state.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
public class DeathEventListener : PlayerStateAction {
	public FsmOwnerDefault target;
	public FsmEvent deathEvent;

	private PlayerController _target;

	public override void OnEnter(){
		_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
		_target.Death += OnTargetDeath;
	}

	public override void OnExit(){
		_target.Death -= OnTargetDeath;
	}

	private void OnTargetDeath(PlayerController obj){
		Fsm.Event(deathEvent);
	}
}
}
