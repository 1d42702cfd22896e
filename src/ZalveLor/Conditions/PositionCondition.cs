/*
 * Compares one coordinate of the current player's position with the same coordinate of the sensed
 * player, using the chosen axis and equality type with the current player on the left.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "PositionCondition", 
		menuName ="ZalveLor/Conditions/Sense Player/Position Condition")]
	public class PositionCondition : SensePlayerCondition 
	{
		public EqualityType equality;
		public Axis axis;

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer)
		{
			// Both values stay null for an axis the switch does not cover.
			float? currAxisValue = null;
			float? otherAxisValue = null;

			switch(axis)
			{
				case Axis.X:
					currAxisValue = currPlayer.transform.position.x;
					otherAxisValue = otherPlayer.transform.position.x;
					break;
				case Axis.Y:
					currAxisValue = currPlayer.transform.position.y;
					otherAxisValue = otherPlayer.transform.position.y;
					break;
				case Axis.Z:
					currAxisValue = currPlayer.transform.position.z;
					otherAxisValue = otherPlayer.transform.position.z;
					break;
			}

			switch (equality) {
				case EqualityType.EqualsTo:
					// Two nulls compare equal, so an unhandled axis passes EqualsTo while
					// GreaterThan and SmallerThan fail.
					return currAxisValue == otherAxisValue;
				case EqualityType.GreaterThan:
					// E.g. axis X with the current player at 3 and the sensed player at 1 passes
					// GreaterThan.
					return currAxisValue.HasValue && otherAxisValue.HasValue && currAxisValue > otherAxisValue;
				case EqualityType.SmallerThan:
					return currAxisValue.HasValue && otherAxisValue.HasValue && currAxisValue < otherAxisValue;
			}

			// An equality value that no case handles passes.
			return true;
		}
	}
}
