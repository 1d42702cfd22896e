/*
 * Passes unless the sensed player's GameObject is on the layer index held in Layers.Projectile,
 * comparing indices rather than layer names.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "ExcludeProjectileCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Exclude Projectile Condition")]
	public class ExcludeProjectileCondition : SensePlayerCondition {

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            return otherPlayer.gameObject.layer != Layers.Projectile;
        }
    }
}
