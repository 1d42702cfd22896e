/*
 * Fatality weapon variant that records its owner on Spawn and plays a single attack animation on
 * the main skeleton.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    public class FleshLegWeaponCtrl : FatalityWeaponCtrl, ISpecificFatalityWeapon
    {
        public string attackAnimationName;
        
        public void Spawn(PlayerController owner)
        {
            weaponOwner = owner;
            var scale = transform.localScale;
            // Flips relative to the current scale: x of 1 becomes -1 when the owner faces right.
            scale.Set(owner.facingRight ? -scale.x : scale.x, scale.y, scale.z);
            transform.localScale = scale;
        }

        public void Attack()
        {
            PlayAnimation(attackAnimationName);
        }
    }
}
