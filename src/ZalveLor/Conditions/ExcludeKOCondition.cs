/*
 * Passes while the sensed player's knockedOut flag is false, the same test NotKOCondition makes.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "ExcludeKOCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Exclude KO Condition")]
	public class ExcludeKOCondition : SensePlayerCondition { 

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            return !otherPlayer.knockedOut;
        }
    }
}
