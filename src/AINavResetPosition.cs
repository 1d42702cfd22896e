/*
 * Warps the nav mesh agent onto the fighter's transform position. It does this once and finishes,
 * or, when everyFrame is set, on entry and again on every update.
 */
using HutongGames.PlayMaker;

using UnityEngine;

using ZalveLor;



[ActionCategory("ZalveLor/AI")]
public class AINavResetPosition : AIPlayerStateAction
{
	public FsmBool everyFrame;

	public override void Reset ()
	{
		everyFrame = false;
	}

	public override void OnEnter ()
	{
		navMeshAgent.Warp (playerCtrl.transform.position);

		if (everyFrame.Value == false)
		{
			Finish ();
		}
	}

	public override void OnUpdate ()
	{
		navMeshAgent.Warp (playerCtrl.transform.position);
	}
}
