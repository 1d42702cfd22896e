/*
 * Writes the sidestep animation for the player's current form into currentSidestepAnimationName on
 * entry. The version named "Normal" takes the wounded sidestep. Any other version takes a
 * weapon-specific sidestep when a fatality weapon is equipped, and the plain sidestep otherwise.
 * Unlike run mode, no dash check applies here.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetSidestepMode : PlayerStateAction
    {
        public FsmString sidestepAnimationName;
        public FsmString woundedSidestepAnimationName;

        public FsmString currentSidestepAnimationName;

        public FsmString fleshLegSidestepAnimationName;
        public FsmString sheepArmSidestepAnimationName;
        public FsmString ratKatanaSidestepAnimationName;
        public FsmString ramHeadSidestepAnimationName;

        public override void OnEnter()
        {
            if (playerCtrl.GetCurrentPlayerVersion().versionName == "Normal")
            {
                currentSidestepAnimationName.Value = woundedSidestepAnimationName.Value;
            }
            else
            {
                var hasFatalityWeaponEquipped = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon() != null;
                if (hasFatalityWeaponEquipped)
                {
                    var currentFatalityWeaponCtrl = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
                    IGenericFatalityWeapon currentWeapon = currentFatalityWeaponCtrl;

                    // A weapon type outside these four leaves the variable at its previous value.
                    switch (currentFatalityWeaponCtrl.type)
                    {
                        case FatalityWeaponType.FleshLeg:
                            currentSidestepAnimationName.Value = fleshLegSidestepAnimationName.Value;
                            break;
                        case FatalityWeaponType.RamHead:
                            currentSidestepAnimationName.Value = ramHeadSidestepAnimationName.Value;
                            break;
                        case FatalityWeaponType.RatKatana:
                            currentSidestepAnimationName.Value = ratKatanaSidestepAnimationName.Value;
                            break;
                        case FatalityWeaponType.SheepArms:
                            currentSidestepAnimationName.Value = sheepArmSidestepAnimationName.Value;
                            break;
                    }

                    if (currentWeapon != null)
                    {
                        // The weapon receives the same Jog call that run mode makes.
                        currentWeapon.Jog();
                    }
                }
                else
                {
                    currentSidestepAnimationName.Value = sidestepAnimationName.Value;
                }
            }
        }
    }
}
