/*
 * Passes when the players face each other by x order: the left one faces right and the right one
 * faces left; equal x positions take the else branch.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "EvasionCondition",
	menuName = "ZalveLor/Conditions/Sense Player/Evasion Condition")]
	public class vasionCondition : SensePlayerCondition 
	{
		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			if (currPlayer.transform.position.x < otherPlayer.transform.position.x)
				return currPlayer.facingRight && !otherPlayer.facingRight;
			else
				return !currPlayer.facingRight && otherPlayer.facingRight;
		}
	}
}
