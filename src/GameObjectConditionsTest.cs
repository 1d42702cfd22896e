/*
 * Checks a list of conditions against two game objects when its state is entered, then sends a
 * success or fail event depending on the result. Both targets are resolved once in OnEnter and are
 * passed to every condition.
 */
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

public class GameObjectConditionsTest : FsmStateAction {

    public GameObjectCondition[] conditions;

    public FsmOwnerDefault current;

    public FsmOwnerDefault other;

    public FsmEvent succesEvent;

    public FsmEvent failEvent;

    private GameObject _currentTarget;

    private GameObject _otherTarget;

    public override void OnEnter() {
        _currentTarget = current != null ? Fsm.GetOwnerDefaultTarget(current) : null;
        _otherTarget = other != null ? Fsm.GetOwnerDefaultTarget(other) : null;

        if (AreConditionsVerified()) {
            if (succesEvent != null) {
                Fsm.Event(succesEvent);
            }
        } else {
            if (failEvent != null) {
                Fsm.Event(failEvent);
            }
        }

        Finish();
    }

    private bool AreConditionsVerified() {
        // All stops at the first condition that returns false, and an empty array counts as
        // verified, so the success event is sent.
        return conditions.All(c => c.Check(_currentTarget, _otherTarget));
    }
}
