/*
 * Passes when the players face each other: the current player faces toward the sensed player's x
 * position and the sensed player faces back.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "NewLookingAtEachOtherCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Looking At Each Other Condition")]
	public class LookingAtEachOtherCondition : SensePlayerCondition 
	{
		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			if(currPlayer == null || otherPlayer == null)
			{
				Debug.LogError ( "currPlayer or otherPlayer is null!" );
				return false;
			}

			// E.g. current at x 0 facing right and sensed at x 5 facing left passes; equal x
			// positions fail in both branches.
			if (currPlayer.facingRight)
				return otherPlayer.transform.position.x > currPlayer.transform.position.x && !otherPlayer.facingRight;
			else if (!currPlayer.facingRight)
				return otherPlayer.transform.position.x < currPlayer.transform.position.x && otherPlayer.facingRight;

			return false;
		}
	}
}
