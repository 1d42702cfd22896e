/*
 * On entering the state, asks SaveGameManager whether data exists for the identifier, optionally
 * stores the answer, sends trueEvent or falseEvent to match, and finishes.
 */
using ZalveLor.SaveGame;

namespace DefaultNamespace
{
    [HutongGames.PlayMaker.ActionCategory("ZalveLor/Save Game")]
    public class SaveGameExistsIdentifier : HutongGames.PlayMaker.FsmStateAction
    {
        public SaveGameIdentifier identifier;
        public HutongGames.PlayMaker.FsmBool storeResult;
        public HutongGames.PlayMaker.FsmEvent trueEvent;
        public HutongGames.PlayMaker.FsmEvent falseEvent;

        public override void OnEnter()
        {
            var result = SaveGameManager.ExistsIdentifier(identifier);

            // storeResult is optional; when no variable is assigned, only the event is sent.
            if (storeResult != null)
            {
                storeResult.Value = result;
            }

            Fsm.Event(result ? trueEvent : falseEvent);

            Finish();
        }
    }
}
