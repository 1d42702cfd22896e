/*
 * Fatality weapon variant with a second skeleton that alternates between a close and a far attack,
 * starting with close. Spawn records the owner and mirrors the weapon, and each Attack plays the
 * chosen animation once on both the main and additional skeletons.
 */
using System;
using ZalveLor.Sensors;
using Spine.Unity;
using UnityEngine;

namespace ZalveLor
{
    public class SheepArmsWeaponCtrl : FatalityWeaponCtrl, ISpecificFatalityWeapon
    {
        public SkeletonAnimation additionalSkeleton;
        public string attackCloseAnimationName;
        public string attackFarAnimationName;
        public Boolean currentArmIsFront = true;
        
        public void Spawn(PlayerController owner)
        {
            weaponOwner = owner;
            var scale = transform.localScale;
            // Opposite of the flesh leg: x is negated when the owner faces left, so scale.x of 1
            // stays 1 facing right.
            scale.Set(owner.facingRight ? scale.x : -scale.x, scale.y, scale.z);
            transform.localScale = scale;
        }

        public void Attack()
        {
            if (currentArmIsFront)
            {
                PlayAnimation(attackCloseAnimationName);
                additionalSkeleton.state.SetAnimation(0, attackCloseAnimationName, false);
                currentArmIsFront = false;
            }
            else
            {
                PlayAnimation(attackFarAnimationName);
                additionalSkeleton.state.SetAnimation(0, attackFarAnimationName, false);
                currentArmIsFront = true;
            }
        }
    }
}
