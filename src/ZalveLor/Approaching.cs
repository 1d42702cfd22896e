/*
 * Holds the player's approaching flag true while the state is active and sets it false on exit.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class Approaching: PlayerStateAction
    {
        public override void OnEnter()
        {
            playerCtrl.approaching = true;
        }
        
        public override void OnExit()
        {
            playerCtrl.approaching = false;
        }
    }
}
