/*
 * Sends active or inactive from the dash controller's flag and finishes, unless a held fatality
 * weapon with denyIfFatalityWeapon set makes it finish with no event.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class IsDashActive : PlayerStateAction
    {
        public FsmEvent active;
        public FsmEvent inactive;
        public FsmBool denyIfFatalityWeapon;

        public override void OnEnter()
        {
            if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
            {
                Finish();
                return;
            }
            
            Fsm.Event(playerCtrl.DashCtrl.DashActive ? active : inactive);
            Finish();
        }
    }
}
