/*
 * Passes when the other object's layer name is not in disallowedLayers; currPlayer is not used.
 * The layer index is turned into its name, which must match an entry exactly.
 */
using UnityEngine;
using System.Linq;

namespace ZalveLor.Conditions
{
    [CreateAssetMenu(fileName = "ExcludeLayerCondition", menuName = "ZalveLor/Conditions/Game Object/Exclude Layer Condition")]
    public class ExcludeLayerCondition : GameObjectCondition
    {
        public string[] disallowedLayers;

        public override bool Check(GameObject currPlayer, GameObject otherPlayer)
        {
            return !disallowedLayers.Contains(LayerMask.LayerToName(otherPlayer.layer));
        }
    }
}
