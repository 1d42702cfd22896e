/*
 * Passes while the sensed player is knocked out; NotKOCondition and ExcludeKOCondition give the
 * opposite result.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "SensePlayerCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Knocked Out Condition")]
	public class KOCondition : SensePlayerCondition { 

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			return otherPlayer.knockedOut;
		}
	}
}
