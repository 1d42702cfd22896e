/*
 * Reads the current player's WallCheck and passes when it reports contact on the side chosen by
 * side; a missing WallCheck logs an error and fails.
 */
using UnityEngine;
using ZalveLor.Sensors;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "NewIsWalledCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Is Walled Condition")]
	public class IsWalledCondition : SensePlayerCondition 
	{
		public Side side;

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			var wallCheck = currPlayer.WallCheck;	

			if(wallCheck == null)
			{
				Debug.LogError ("IsWalledCondition - No wallcheck found on player: " + otherPlayer.name);
				return false;
			}

			// Stays false for any side value that the switch does not handle.
			bool result = false;

			switch (side) {
				case Side.Front:
					result = wallCheck.CollidingFront;
					break;
				case Side.Back:
					result = wallCheck.CollidingBack;
					break;
				// Passes if either side reports contact.
				case Side.FrontOrBack:
					result = wallCheck.CollidingFront || wallCheck.CollidingBack;
					break;
			}

			return result;
		}

	}
}
