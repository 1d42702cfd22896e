/*
 * Passes when the sensed player carries BarrelProperties whose BarrelType appears in allowedTypes;
 * a null player is logged and fails, as does a missing component.
 */
using UnityEngine;
using System.Linq;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "BarrelTypeCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Barrel Type Condition")]
	public class BarrelTypeCondition : SensePlayerCondition {

		public BarrelProperties.EBarrelType[] allowedTypes;

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			if (otherPlayer == null)
			{
				Debug.Log ("BarrelTypeCondition - otherPlayer is null, wtf is happened?");
				return false;
			}

			BarrelProperties barrel = otherPlayer.GetComponent<BarrelProperties> ();

			// With an empty allowedTypes array, every barrel fails.
			return barrel != null && allowedTypes.Contains (barrel.BarrelType);
		}
	}
}
