/*
 * Converts the sensed player's layer index to its name and passes unless that name is in
 * disallowedLayers; names must match exactly, since the LINQ Contains comparison here is
 * case-sensitive.
 */
using UnityEngine;
using System.Linq;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "ExcludePlayerLayerCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Exclude Layer Condition")]
	public class ExcludePlayerLayerCondition : SensePlayerCondition {

        public string[] disallowedLayers;

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            return !disallowedLayers.Contains(LayerMask.LayerToName(otherPlayer.gameObject.layer));
        }
    }
}
