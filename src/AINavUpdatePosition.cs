/*
 * Lets the nav mesh agent move the transform only while this state is active: updatePosition is
 * switched on at entry and off at exit.
 */
using HutongGames.PlayMaker;

using UnityEngine;
using UnityEngine.AI;

using ZalveLor;



[ActionCategory("ZalveLor/AI")]
public class AINavUpdatePosition : AIPlayerStateAction
{

	override public void OnEnter ()
	{
		navMeshAgent.updatePosition = true;
	}

	override public void OnExit ()
	{
		navMeshAgent.updatePosition = false;
	}
}
