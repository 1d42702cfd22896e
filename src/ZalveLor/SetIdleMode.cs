/*
 * Writes the idle animation name for the player's current form into targetAnimationName and keeps
 * it current while the state is active. The version named "Normal" takes the wounded idle. Any
 * other version takes a weapon-specific idle when a fatality weapon is equipped, or the angry idle
 * otherwise. OnEnter computes the name once and then subscribes to PlayerVersionChanged, which
 * recomputes it through the same method; OnExit removes the handler. The action never calls
 * Finish, so it stays active to listen.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetIdleMode : PlayerStateAction
    {
        public FsmString angryIdleAnimation;
        public FsmString woundedIdleAnimation;
        public FsmString targetAnimationName;
        public FsmString fleshLegIdleAnimationName;
        public FsmString ratKatanaIdleAnimationName;
        public FsmString sheepArmsIdleAnimationName;
        public FsmString ramHeadIdleAnimationName;

        public override void OnEnter()
        {
            SetCurrentSettings();
            // Because the subscription comes after the first computation, a value is written on
            // entry even if no version change ever follows.
            playerCtrl.PlayerVersionChanged += OnPlayerVersionChanged;
        }

        public override void OnExit()
        {
            playerCtrl.PlayerVersionChanged -= OnPlayerVersionChanged;
        }

        void SetCurrentSettings()
        {
            if (playerCtrl.GetCurrentPlayerVersion().versionName == "Normal")
            {
                targetAnimationName.Value = woundedIdleAnimation.Value;
            }
            else
            {
                var hasFatalityWeaponEquipped = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon() != null;
                if (hasFatalityWeaponEquipped)
                {
                    var currentFatalityWeaponCtrl = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
                    // The interface view of the weapon is used to tell it to idle after the name
                    // is chosen.
                    IGenericFatalityWeapon currentWeapon = currentFatalityWeaponCtrl;

                    // A weapon type outside these four leaves targetAnimationName at its previous
                    // value, though Idle is still called on the weapon.
                    switch (currentFatalityWeaponCtrl.type)
                    {
                        case FatalityWeaponType.FleshLeg:
                            targetAnimationName.Value = fleshLegIdleAnimationName.Value;
                            break;
                        case FatalityWeaponType.RamHead:
                            targetAnimationName.Value = ramHeadIdleAnimationName.Value;
                            break;
                        case FatalityWeaponType.RatKatana:
                            targetAnimationName.Value = ratKatanaIdleAnimationName.Value;
                            break;
                        case FatalityWeaponType.SheepArms:
                            targetAnimationName.Value = sheepArmsIdleAnimationName.Value;
                            break;
                    }

                    if (currentWeapon != null)
                    {
                        currentWeapon.Idle();
                    }
                }
                else
                {
                    targetAnimationName.Value = angryIdleAnimation.Value;
                }
            }
        }

        void OnPlayerVersionChanged(object sender, PlayerVersionChangedEventArgs e)
        {
            SetCurrentSettings();
        }
    }
}
