/*
 * On entry, stores the current player version's run velocity in targetVelocity while a dash is
 * active, and its jog velocity otherwise. The value is read once, and the action does not finish
 * itself.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor 
{
    public class PlayerGetCurrentMovementVelocity : PlayerStateAction
    {
        public FsmVector3 targetVelocity;

        private PlayerVersion _currentVersion;

        public override void OnEnter()
        {
            _currentVersion = playerCtrl.GetCurrentPlayerVersion();

            targetVelocity.Value = playerCtrl.DashCtrl.DashActive ? _currentVersion.runVelocity : _currentVersion.jogVelocity;
        }
    }
}
