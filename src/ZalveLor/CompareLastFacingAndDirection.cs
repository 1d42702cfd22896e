/*
 * Works like a facing-and-direction comparison, but uses the stored lastFacingRight variable
 * instead of the target's current facing. It logs the values it compares, then sends success or
 * fail as sameDirection decides.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class CompareLastFacingAndDirection : PlayerStateAction
	{
		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault target;

		public FsmBool sameDirection;
		public FsmBool lastFacingRight;
		public FsmVector3 direction;

		public FsmEvent success;
		public FsmEvent fail;

		PlayerController _target;

		public CompareLastFacingAndDirection ()
		{
		}

		public override void OnEnter()
		{
			// The target's controller is fetched here, but the test below reads only
			// lastFacingRight.
			_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			float targetX = direction.Value.x;

			Debug.Log ( LogTag + "sign x: " + Mathf.Sign( targetX ) + ", facing: " + lastFacingRight.Value );
			// Mathf.Sign(0) is 1, so an x of 0 agrees with facing right. Example: x 2 with
			// lastFacingRight false is a mismatch.
			if ( ( Mathf.Sign( targetX ) <= 0 && lastFacingRight.Value ) || ( Mathf.Sign( targetX ) > 0 && !lastFacingRight.Value ))
			{
				// A mismatch sends fail when sameDirection is true, and success when it is false.
				Fsm.Event( sameDirection.Value ? fail : success );
			}
			else
			{
				Fsm.Event( sameDirection.Value ? success : fail );
			}
		}
	}

}
