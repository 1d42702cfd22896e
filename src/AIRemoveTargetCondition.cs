/*
 * Takes a sense condition out of the target controller's conditions while the state is active. On
 * exit it adds the condition back, but only if Remove actually found it, so the exit never adds a
 * condition that was not there.
 */
using HutongGames.PlayMaker;


using UnityEngine;

using ZalveLor;
using ZalveLor.Conditions;



[ActionCategory("ZalveLor/AI")]
public class AIRemoveTargetCondition : AIPlayerStateAction
{
	public SensePlayerCondition condition;

	private bool _hadCondition;

	override public void Reset()
	{
		condition = null;
	}
		

	override public void OnEnter()
	{
		_hadCondition = aiTargetCtrl.conditions.Remove (condition);
	}

	override public void OnExit ()
	{
		if (_hadCondition)
		{
			aiTargetCtrl.conditions.Add (condition);
		}
	}
}
