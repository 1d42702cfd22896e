/*
 * Collects every WeaponCtrl under this object on Awake, hides them all and looks them up by
 * WeaponType. Unlocking sets a weapon's allowed flag, which WeaponCtrl.Shoot checks, and unless
 * silent asks the WeaponsManager to raise its weapon-unlocked event. Awake must run before any
 * lookup, and it replaces whatever the inspector put in _allWeapons.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class WeaponInventoryCtrl : BaseBehaviour
    {
        public WeaponCtrl[] _allWeapons;

        private int _selectedWeaponIndex;
	    private WeaponsManager _wm;

	    private void Awake()
	    {
	    	_wm = FindObjectOfType<WeaponsManager>();
            _allWeapons = GetComponentsInChildren<WeaponCtrl>();
            _selectedWeaponIndex = 0;

            foreach (var weapon in _allWeapons)
            {
                weapon.gameObject.SetActive(false);
            }
        }

        public WeaponCtrl GetWeaponByName(WeaponsManager.WeaponType weaponName)
        {
            if (_allWeapons.Length == 0) return null;

            // SingleOrDefault gives null when no weapon matches and throws if two children share
            // the type.
            return _allWeapons.SingleOrDefault(w => w.weaponName == weaponName);
        }

        public WeaponCtrl GetSelectedWeapon()
        {
            if (_allWeapons.Length == 0) return null;

            // Nothing here changes the index from 0, so this returns the first child weapon.
            return _allWeapons[_selectedWeaponIndex];
        }

        public WeaponCtrl[] GetAllWeapons()
        {
            return _allWeapons;
        }

        public void UnlockShotgun(bool slient = false)
        {
            UnlockWeapon(WeaponsManager.WeaponType.Shotgun, slient);
        }

        public void UnlockWeapon(string weaponName, bool silent = false)
        {
            // Enum.Parse is case-sensitive and throws on a name that is not a WeaponType member,
            // so "shotgun" fails where "Shotgun" works.
            UnlockWeapon((WeaponsManager.WeaponType) Enum.Parse(typeof(WeaponsManager.WeaponType), weaponName), silent);
        }

        public void UnlockWeapon(WeaponsManager.WeaponType weaponName, bool silent = false)
        {
            var weapon = _allWeapons.SingleOrDefault(w => w.weaponName == weaponName);
            if (weapon == null)
            {
                Logger.Log(Channel.Scripts, Priority.Medium, LogTag + "No weapon called " + weaponName + " exists in the scene");
                return;
            }
	        
            // Set before the silent check, so silent unlocks still allow shooting.
            weapon.allowed = true;
	        
            if (silent) return;
	        
            _wm.InvokeWeaponUnlockedEvent(weaponName);
        }
    }
}
