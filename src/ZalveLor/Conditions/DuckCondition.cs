/*
 * Passes while the sensed player's ducking flag is set; a null sensed player is logged and fails.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "SensePlayerCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Duck Condition")]
	public class DuckCondition : SensePlayerCondition
	{
		public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
		{

			if (otherPlayer == null)
			{
				Debug.Log ("DuckCondition - otherPlayer is null.");
				return false;
			}

			return otherPlayer.ducking;
		}
	}
}
