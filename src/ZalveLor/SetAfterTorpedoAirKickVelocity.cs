/*
 * Stores valueIfTorpedo when the player has just wall-smashed with either a torpedo or an
 * uppercut, and valueIfNotTorpedo otherwise, then finishes.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetAfterTorpedoAirKickVelocity : PlayerStateAction
    {
        public FsmVector3 valueIfTorpedo;
        public FsmVector3 valueIfNotTorpedo;
        public FsmVector3 storeVector;

        public override void OnEnter()
        {
            var hasHitTorpedo = playerCtrl.hasJustTorpedoWallSmashed || playerCtrl.hasJustUppercutWallSmashed;
            storeVector.Value = hasHitTorpedo ? valueIfTorpedo.Value : valueIfNotTorpedo.Value;
            Finish();
        }
    }
}
