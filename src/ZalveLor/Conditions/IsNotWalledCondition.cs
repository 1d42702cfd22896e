/*
 * Uses the current player's WallCheck, not the sensed player's, and passes when it reports no
 * contact in front and none behind; a missing WallCheck logs an error and fails.
 */
using UnityEngine;
using ZalveLor.Sensors;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "NewIsNotWalledCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Is Not Walled Condition")]
	public class IsNotWalledCondition : SensePlayerCondition 
	{
		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			var wallCheck = currPlayer.WallCheck;	
			
			if(wallCheck == null)
			{
				Debug.LogError ("IsWalledCondition - No wallcheck found on player: " + otherPlayer.name);
				return false;
			}

			return !wallCheck.CollidingFront && !wallCheck.CollidingBack;
		}

	}
}
