/*
 * Stores a starting jump velocity chosen by two conditions: whether the player's version is
 * "Normal" and whether the dash is active. Example: a version other than "Normal" with the dash
 * active stores angryRunVelocity; "Normal" without the dash stores normalJogVelocity.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetJumpStartMode : PlayerStateAction
    {
        public FsmVector3 normalJogVelocity;
        public FsmVector3 normalRunVelocity;
        public FsmVector3 angryJogVelocity;
        public FsmVector3 angryRunVelocity;
        public FsmVector3 storeTargetVelocity;

        public override void OnEnter()
        {
            var currentVersion = playerCtrl.GetCurrentPlayerVersion().versionName;

            if (currentVersion == "Normal")
            {
                storeTargetVelocity.Value = playerCtrl.DashCtrl.DashActive ? normalRunVelocity.Value : normalJogVelocity.Value;
            }
            else
            {
                storeTargetVelocity.Value = playerCtrl.DashCtrl.DashActive ? angryRunVelocity.Value : angryJogVelocity.Value;
            }
        }
    }
}
