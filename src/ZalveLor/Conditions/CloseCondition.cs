/*
 * Measures the gap between the two players' collider bounds, not their pivots, and passes when it
 * is strictly under threshold.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "SensePlayerCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Close Condition")]
	public class CloseCondition : SensePlayerCondition {

		public float threshold;

		public override bool Check (PlayerController currPlayer, PlayerController otherPlayer) 
		{
			var currPlayerCollider = currPlayer.GetComponent<Collider>();
			// Each bounds point is taken toward the other player's pivot; e.g. boxes spanning x
			// 0..1 and 3..4 with pivots at 0.5 and 3.5 give points 1 and 3, a gap of 2, which
			// fails a threshold of 2.
			var currPlayerClosestPoint = currPlayerCollider.ClosestPointOnBounds(otherPlayer.transform.position);
			
			var otherPlayerCollider = otherPlayer.GetComponent<Collider>();
			var otherPlayerClosestPoint = otherPlayerCollider.ClosestPointOnBounds(currPlayer.transform.position);

			var delta = otherPlayerClosestPoint - currPlayerClosestPoint;

			return delta.magnitude < threshold;
		}

	}
}
