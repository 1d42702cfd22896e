/*
 * Stops the nav mesh agent from moving or rotating the transform, then finishes at once.
 */
using HutongGames.PlayMaker;

using UnityEngine;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AISetup : AIPlayerStateAction
{

	public override void OnEnter ()
	{
		navMeshAgent.updatePosition = false;
		navMeshAgent.updateRotation = false;
		Finish ();
	}
}
