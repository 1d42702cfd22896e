/*
 * Deletes the save slot named by slotName through SaveGamePro when the state is entered, then
 * finishes at once.
 */
namespace DefaultNamespace
{
    [HutongGames.PlayMaker.ActionCategory("ZalveLor/Save Game")]
    public class SaveGameClearSlot : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmString slotName;

        public override void OnEnter()
        {
            BayatGames.SaveGamePro.SaveGame.Delete(slotName.Value);
            Finish();
        }
    }
}
