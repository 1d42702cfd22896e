/*
 * Passes when the sensed player's trapped state equals the configured trapped flag: true requires
 * a trapped player, false requires one that is not.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "IsTrappedCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Is Trapped Condition")]
	public class IsTrappedCondition : SensePlayerCondition
	{
		public bool trapped;

		public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
		{
		    if (trapped)
                return otherPlayer.trapped;

		    return !otherPlayer.trapped;
		}
	}
}
