/*
 * Sends an event when a gate progress object reports completion. Reset fills the field from the
 * owner's children, and OnEnter and OnExit add and remove the completion handler.
 */
using ZalveLor.Gate;
using HutongGames.PlayMaker;
using System;
using UnityEngine;

[ActionCategory("ZalveLor/Gate")]
public class GateProgressListener : FsmStateAction {
    [ObjectType(typeof(GateProgress))]
    public FsmObject gateProgress;

    public FsmEvent completedEvent;

    public override void Reset() {
        var gp = Owner != null ? Owner.GetComponentInChildren<GateProgress>() : null;
        gateProgress = gp;
        completedEvent = null;
    }

    public override void OnEnter() {
        // The cast yields null if the stored object is not a GateProgress.
        var gp = gateProgress.Value as GateProgress;
        gp.Completed += onGateProgressCompleted;
    }

    public override void OnExit() {
        var gp = gateProgress.Value as GateProgress;
        gp.Completed -= onGateProgressCompleted;
    }

    private void onGateProgressCompleted(object sender, EventArgs e) {
        Fsm.Event(completedEvent);
    }
}
