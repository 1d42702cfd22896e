/*
 * Adds a sense-player condition to the AI target controller's condition list when its state is
 * entered and removes it again on exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor.Conditions;

[ActionCategory("ZalveLor/AI")]
public class AIAddTargetCtrlCondition : AIPlayerStateAction
{
	public SensePlayerCondition condition;
	

	public override void Reset() {
        condition = null;
	}

	public override void OnEnter() {
		aiTargetCtrl.conditions.Add(condition);
	}

    public override void OnExit()
    {
		aiTargetCtrl.conditions.Remove(condition);
	}
}
