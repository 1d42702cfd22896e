/*
 * Saves a PlayMaker variable's current value under a SaveGameIdentifier through SaveGameManager on
 * state entry, then finishes.
 */
using ZalveLor.SaveGame;

namespace DefaultNamespace
{
    [HutongGames.PlayMaker.ActionCategory("ZalveLor/Save Game")]
    public class SaveGameSaveIdentifier : HutongGames.PlayMaker.FsmStateAction
    {
        public SaveGameIdentifier id;
        public HutongGames.PlayMaker.FsmVar value;
        
        public override void OnEnter()
        {
            SaveGameManager.SaveIdentifier(id, value.GetValue());
            Finish();
        }
    }
}
