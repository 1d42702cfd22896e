/*
 * Stores the x of direction on entry, then each frame sends changeEvent when the sign of x flips,
 * and adopts the new value.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class CheckDirectionSignChange : PlayerStateAction
	{
		public FsmVector3 direction;
		public FsmEvent changeEvent;

		float _lastDirection;
		float LastDirection
		{
			get
			{ 
				return _lastDirection;
			}
			set
			{
				// Mathf.Sign(0) is 1, so 0 counts as positive: going from -1 to 0 fires, while 2
				// to 0 does not. Values of the same sign are not stored.
				if ( Mathf.Sign( value ) != Mathf.Sign( _lastDirection ) )
				{
					_lastDirection = value; 
					Fsm.Event( changeEvent );
				}
			}
		}

		public override void OnEnter() 
		{
			_lastDirection = direction.Value.x;
		}

		public override void OnUpdate()
		{ 
			LastDirection = direction.Value.x;
		}

	}
}
