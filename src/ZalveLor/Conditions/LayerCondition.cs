/*
 * Game-object condition that passes only when the other object's layer name, looked up from its
 * index, appears in allowedLayers.
 */
using UnityEngine;
using System.Linq;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "LayerCondition", 
		menuName = "ZalveLor/Conditions/Game Object/Layer Condition")]
	public class LayerCondition : GameObjectCondition {

		public string[] allowedLayers;

		public override bool Check (GameObject currPlayer, GameObject otherPlayer) 
		{
			return allowedLayers.Contains(LayerMask.LayerToName(otherPlayer.layer));
		}

	}
}
