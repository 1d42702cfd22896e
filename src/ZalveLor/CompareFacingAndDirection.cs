/*
 * On entry, checks whether the target's facing agrees with the sign of direction's x and sends
 * success or fail. sameDirection chooses whether agreement or disagreement counts as success.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class CompareFacingAndDirection : PlayerStateAction
	{
		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault target;

		public FsmBool sameDirection;
		public FsmVector3 direction;

		public FsmEvent success;
		public FsmEvent fail;

		PlayerController _target;

		public CompareFacingAndDirection ()
		{
		}

		public override void OnEnter()
		{
			_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			float targetX = direction.Value.x;

			// Mismatch case: x below zero while facing right, or x zero or above while facing
			// left. Mathf.Sign(0) is 1, so x 0 agrees with facing right.
			if ( ( Mathf.Sign( targetX ) <= 0 && _target.facingRight ) || ( Mathf.Sign( targetX ) > 0 && !_target.facingRight ))
			{
				// Example: x -1, facing right, sameDirection true gives fail.
				Fsm.Event( sameDirection.Value ? fail : success );
			}
			else
			{
				Fsm.Event( sameDirection.Value ? success : fail );
			}
		}
	}

}
