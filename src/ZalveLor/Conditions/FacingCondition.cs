/*
 * Compares the facingRight flags of both players: with Same it passes when they match, with any
 * other equality value it passes when they differ.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "FacingCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Facing Condition")]
	public class FacingCondition : SensePlayerCondition
	{
		public FacingEquality equality;

		public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
		{
			if (currPlayer == null)
			{
				Debug.LogError ("FacingCondition - currPlayer is null");
			}

			if (otherPlayer == null)
			{
				Debug.LogError ("FacingCondition - otherPlayer is null");
			}

			// E.g. both players facing right: Same gives true, the other value gives false.
			return equality == FacingEquality.Same 
					? currPlayer.facingRight == otherPlayer.facingRight
                    : currPlayer.facingRight != otherPlayer.facingRight;
		}
	}
}
