using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "SensePlayerCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Not Knocked Out Condition")]
	public class NotKOCondition : SensePlayerCondition { 

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			return !otherPlayer.knockedOut;
		}
	}
}
