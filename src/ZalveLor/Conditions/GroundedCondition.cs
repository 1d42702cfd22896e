/*
 * Passes only when the sensed player is grounded and this asset's grounded flag is set; with the
 * flag off it returns false.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "GroundedCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Grounded Condition")]
	public class GroundedCondition : SensePlayerCondition {

		public bool grounded;

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            return otherPlayer.grounded && grounded;
        }
    }
}
