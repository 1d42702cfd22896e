/*
 * Passes only when the sensed player is hittable and this asset's hittable flag is also set.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "HittableCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Hittable Condition")]
	public class HittableCondition : SensePlayerCondition
	{
		public bool hittable;

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			return otherPlayer.hittable && hittable;
		}
	}
}
