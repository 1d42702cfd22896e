/*
 * Passes a gate's key found and key lost events on to the state machine while its state is active.
 * OnEnter subscribes to the gate component on the chosen object, and OnExit removes the same
 * handlers. On found, the key holder and key are stored in variables before the event is sent; on
 * lost, both are cleared first.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/Gate")]
public class GateKeyListener : FsmStateAction {
    [CheckForComponent(typeof(ZalveLor.Gate.Gate))]
    public FsmOwnerDefault gateObject;

    public FsmEvent keyFoundEvent;

    public FsmEvent keyLostEvent;

    [UIHint(UIHint.Variable)]
    public FsmGameObject keyHolder;

    [UIHint(UIHint.Variable)]
    public FsmGameObject key;

    public override void Reset() {
        keyFoundEvent = null;
        keyLostEvent = null;
        keyHolder = null;
        key = null;
    }

    public override void OnEnter() {
        var gate = Fsm.GetOwnerDefaultTarget(gateObject).GetComponent<ZalveLor.Gate.Gate>();
        gate.KeyFound += onKeyFound;
        gate.KeyLost += onKeyLost;
    }

    public override void OnExit() {
        var gate = Fsm.GetOwnerDefaultTarget(gateObject).GetComponent<ZalveLor.Gate.Gate>();
        gate.KeyFound -= onKeyFound;
        gate.KeyLost -= onKeyLost;
    }

    private void onKeyFound(object sender, ZalveLor.Gate.GateKeyEventArgs e) {
        // The variables are written before the event is sent, so the next state can read them.
        keyHolder.Value = e.ownerPlayer.gameObject;
        key.Value = e.key.gameObject;
        Fsm.Event(keyFoundEvent);
    }

    private void onKeyLost(object sender, ZalveLor.Gate.GateKeyEventArgs e) {
        keyHolder.Value = null;
        key.Value = null;
        Fsm.Event(keyLostEvent);
    }
}
