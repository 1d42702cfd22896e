/*
 * Sets the player's getDamageSilently flag while the owning state is active and clears it again on
 * exit.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class GetDamageSilently : PlayerStateAction
    {
        public override void OnEnter()
        {
            playerCtrl.getDamageSilently = true;
        }

        public override void OnExit()
        {
            playerCtrl.getDamageSilently = false;
        }
    }
}
