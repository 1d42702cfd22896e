/*
 * Checks whether the player holds a throwable in either hand. It stores the answer in storeResult
 * when that is bound, sends trueEvent or falseEvent to match, and finishes.
 */
using HutongGames.PlayMaker;

namespace ZalveLor 
{
    public class PlayerHasThrowables : PlayerStateAction
    {
        public FsmBool storeResult;
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public override void OnEnter()
        {
            var condition = playerCtrl.rightHandThrowable != null || playerCtrl.leftHandThrowable != null;

            if (!storeResult.IsNone) {
                storeResult.Value = playerCtrl.rightHandThrowable != null || playerCtrl.leftHandThrowable != null;
            }

            // If the chosen event is null, no transition is sent, but the action still finishes.
            Fsm.Event (condition ? trueEvent : falseEvent);
            Finish ();
        }
    }
}
