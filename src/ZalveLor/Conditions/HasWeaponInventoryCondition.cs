/*
 * Looks for a WeaponInventoryCtrl on the sensed player or its children and passes only when one is
 * found and heMustHaveIt is set; with the flag off it returns false.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "NewHasWeaponInventoryCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Has Weapon Inventory Condition")]
	public class HasWeaponInventoryCondition : SensePlayerCondition 
	{

		public bool heMustHaveIt;

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			var weaponInventory = otherPlayer.GetComponentInChildren<WeaponInventoryCtrl> ();
			
			var hasIt = weaponInventory != null;

			return hasIt && heMustHaveIt;
		}
	}
}
