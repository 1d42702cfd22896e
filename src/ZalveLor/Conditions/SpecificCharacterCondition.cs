/*
 * Passes only for a sensed player whose character equals the configured character; a null sensed
 * player is logged and fails.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "SpecificCharacterCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Specific Character Condition")]
	public class SpecificCharacterCondition : SensePlayerCondition
	{
		public PlayerController.Character character;

		public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
		{
			if (otherPlayer == null)
			{
				Debug.Log ("SpecificCharacterCondition:Check() - otherPlayer is null");
				return false;
			}

			return otherPlayer.character == character;
		}
	}
}
