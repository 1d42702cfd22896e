/*
 * Two actions that, on entry, copy the value bool into the player's torpedo or uppercut wall-smash
 * flag.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class HasJustTorpedoWallSmashed : PlayerStateAction
    {
        public FsmBool value;

        public override void OnEnter()
        {
            playerCtrl.hasJustTorpedoWallSmashed = value.Value;
        }
    }

    public class HasJustUppercutWallSmashed : PlayerStateAction
    {
        public FsmBool value;

        public override void OnEnter()
        {
            playerCtrl.hasJustUppercutWallSmashed = value.Value;
        }
    }
}
