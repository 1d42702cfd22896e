/*
 * Holds the weapon entries, each a type with its sprite, and raises WeaponUnlocked carrying the
 * entry for an unlocked type.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class WeaponsManager : BaseBehaviour
    {
        public enum WeaponType
        {
            Shotgun
        }

        public class WeaponUnlockedEventArgs : EventArgs
        {
            public Weapon weaponName;
        }

        [System.Serializable]
        public class Weapon
        {
            public WeaponType weaponName;
            public Sprite weaponImage;
        }

        public Weapon[] weapons;

        public event EventHandler<WeaponUnlockedEventArgs> WeaponUnlocked;

        public Weapon GetWeapon(WeaponType weaponName)
        {
            // SingleOrDefault gives null when no entry has this type and throws when two do.
            return weapons.SingleOrDefault(w => w.weaponName == weaponName);
        }

        public void InvokeWeaponUnlockedEvent(WeaponType weaponName)
        {
            // The event's weaponName field holds the whole Weapon entry, not the type.
            if (WeaponUnlocked != null)
                WeaponUnlocked(this, new WeaponUnlockedEventArgs() { weaponName = GetWeapon(weaponName) });
        }
    }
}
