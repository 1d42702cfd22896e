/*
 * Plays the ParticleSystem on the chosen GameObject, the owner by default, when the state is
 * entered, and finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class PlayParticleSystem:PlayerStateAction
{
	[CheckForComponent(typeof(ParticleSystem))]
	public FsmOwnerDefault gameObject;

	public override void OnEnter()
	{
		ParticleSystem particleSystem = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<ParticleSystem>();
		particleSystem.Play();
		Finish();
	}
}
