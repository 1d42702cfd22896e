/*
 * Each frame, compares the signs of the first two entries of the player's velocity history on one
 * axis and sends one direction event the first time they differ. No later change fires again until
 * the state is re-entered.
 */
using ZalveLor.Conditions;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class CheckVelocitySignChange : PlayerStateAction
	{
		public Axis axis;
		public FsmEvent positiveToNegative;
		public FsmEvent negativeToPositive;

		bool _changeDetected;

		public CheckVelocitySignChange () {}

		public override void OnEnter()
		{
			// Re-armed on each entry, so each visit can report at most one change.
			_changeDetected = false;
		}

		public override void OnUpdate()
		{
			// Both history entries are read below, so fewer than two would index out of range.
			if ( playerCtrl.velocityHistory.Count < 2 ) { return; }

			float[] history = GetAxisVelocityHistory();

			// There was a change
			float value1 = Mathf.Sign( history[0] );
			float value2 = Mathf.Sign( history[1] );
			bool foundChange = ! ( value1 == value2 );

			if ( foundChange && !_changeDetected )
			{
				_changeDetected = true;
				
				// Example: history[0] 2 and history[1] -1 send positiveToNegative; the reverse
				// order sends negativeToPositive.
				if ( value1 > 0 && value2 <= 0)
				{
					Fsm.Event( positiveToNegative );
				}
				else if ( value1 <= 0 && value2 > 0 )
				{
					Fsm.Event( negativeToPositive );
				}
			}

		}

		private float[] GetAxisVelocityHistory()
		{
			float[] result = new float[ 2 ];

			switch ( axis )
			{
			case Axis.X:
				result[0] = playerCtrl.velocityHistory[0].x;
				result[1] = playerCtrl.velocityHistory[1].x;
				break;
			case Axis.Y:
				result[0] = playerCtrl.velocityHistory[0].y;
				result[1] = playerCtrl.velocityHistory[1].y;
				break;
			case Axis.Z:
				result[0] = playerCtrl.velocityHistory[0].z;
				result[1] = playerCtrl.velocityHistory[1].z;
				break;
			}

			return result;
		}


	}
}
