/*
 * While the state is active, sets the player's WallHitCtrl canSendEvent to false and back to true
 * on exit. The controller is cached on this action instance and looked up again only while none
 * was found.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class DisableWallHitController : PlayerStateAction
    {
        private WallHitCtrl _ctrl;

        public override void OnEnter()
        {
            if (_ctrl == null)
            {
                _ctrl = playerCtrl.GetComponentInChildren<WallHitCtrl>();
            }
            if (_ctrl != null)
            {
                _ctrl.canSendEvent = false;
            }
        }

        public override void OnExit()
        {
            if (_ctrl != null)
            {
                _ctrl.canSendEvent = true;
            }
        }
    }
}
