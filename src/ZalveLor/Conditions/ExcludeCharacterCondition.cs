/*
 * Rejects sensed players whose character equals the configured character and passes all others,
 * the same test ExceptCharacterCondition makes.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
    [CreateAssetMenu(fileName = "ExcludeCharacterCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Exclude Character Condition")]
    public class ExcludeCharacterCondition : SensePlayerCondition
    {
        public PlayerController.Character character;

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            return otherPlayer.character != character;
        }
    }
}
