/*
 * On entry, sends active or inactive depending on whether the player's tech is active. If
 * denyIfFatalityWeapon is set and any fatality weapon is held, it finishes without sending an
 * event.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class IsTechActive : PlayerStateAction
    {
        public FsmEvent active;
        public FsmEvent inactive;
        public FsmBool denyIfFatalityWeapon;

        public override void OnEnter()
        {
            Check();
        }

        void Check()
        {
            if (denyIfFatalityWeapon.Value &&
                playerCtrl.FatalityWeaponSlot.HasAny())
            {
                Finish();
                return;
            }
            Fsm.Event(playerCtrl.TechCtrl.TechActive ? active : inactive);
        }
    }
}
