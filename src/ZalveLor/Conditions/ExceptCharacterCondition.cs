/*
 * Passes for every sensed player whose character differs from the configured character field, so
 * only that one character is rejected.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "SensePlayerCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Except Character Condition")]
	public class ExceptCharacterCondition : SensePlayerCondition {

        public PlayerController.Character character;

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            return otherPlayer.character != character;
        }
    }
}
