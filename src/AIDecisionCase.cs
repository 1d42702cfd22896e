/*
 * Weighted random branch gated by conditions. On entry, if every condition in the array passes its
 * check for this player, one event is picked by weight and sent.
 */
using System;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;
using ZalveLor.Conditions;

[ActionCategory("ZalveLor/AI")]
public class AIDecisionCase : AIPlayerStateAction
{
	// ===========================================
	[ArrayEditor(VariableType.Object, "", 0, 0, 65536)]
	public FsmArray conditions;

	[CompoundArray("Events", "Event", "Weight")]
	public FsmEvent[] events;
	[HasFloatSlider(0f, 1f)]
	public FsmFloat[] weights;

	// ===========================================
	public override void OnEnter() {
		if (ConditionsVerified) {
			SendEvent();
		}
	}

	// ===========================================
	private bool ConditionsVerified {
		get { 
			// Each array value is cast to AIDecisionCondition; All returns true on an empty array,
			// so a case with no conditions always branches.
			return conditions.Values.Cast<AIDecisionCondition>().All(c => c.Check(playerCtrl));
		}
	}
	// ===========================================
	private void SendEvent() {
		int eventIndex = ActionHelpers.GetRandomWeightedIndex(weights);

		// When no index is chosen (-1), no event is sent and the action does not finish.
		if (eventIndex != -1) {
			FsmEvent nextEvent = events[eventIndex];
			Fsm.Event(nextEvent);
			Finish();
		}
	}
}
