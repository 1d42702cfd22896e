/*
 * On entering, copies the owning player's playerID into storeVariable.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class GetPlayerId : PlayerStateAction
    {
        public FsmInt storeVariable;

        public override void OnEnter()
        {
            storeVariable.Value = playerCtrl.playerID;
        }
    }

}
