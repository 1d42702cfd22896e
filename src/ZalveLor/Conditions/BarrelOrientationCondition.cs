/*
 * Sense-player condition that reads the sensed player's BarrelProperties and passes when its
 * horizontal state matches the configured orientation; players without BarrelProperties fail.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "BarrelOrientationCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Barrel Orientation Condition")]
	public class BarrelOrientationCondition : SensePlayerCondition
    {
        public BarrelOrientation orientation;

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            var barrel = otherPlayer.GetComponent<BarrelProperties>();
            if (barrel == null)
                return false;

            // Any orientation value other than Horizontal is treated as the non-horizontal case.
            return orientation == BarrelOrientation.Horizontal ? barrel.IsHorizontal : !barrel.IsHorizontal;
        }
        
    }
}
