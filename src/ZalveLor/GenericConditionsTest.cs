/*
 * Checks generic conditions through a shared helper when the state is entered, and sends success
 * or fail depending on the result.
 */
using ZalveLor.Conditions.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class GenericConditionsTest : FsmStateAction {
        public GenericCondition[] conditions;
        public FsmEvent success;
        public FsmEvent fail;

        public override void OnEnter() {
            var result = Utilities.Conditions.Verified(conditions);
            Fsm.Event(result ? success : fail);
        }
    }
}
