/*
 * A player-state action with no settings; entering it runs no code.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class PerformingCombo : PlayerStateAction
    {
        public override void OnEnter()
        {
        }
    }
}
