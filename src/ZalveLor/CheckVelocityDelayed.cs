/*
 * Waits delay seconds of game time after entry, then sends negativeEvent or positiveEvent by the
 * sign of the rigidbody velocity on the chosen axis and finishes. A delay of zero or less checks
 * at once in OnEnter.
 */
using ZalveLor.Conditions;
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class CheckVelocityDelayed : PlayerStateAction
	{
		public Axis axis;
		public FsmFloat delay;
		public FsmEvent positiveEvent;
		public FsmEvent negativeEvent;

		float _startTime;

		public CheckVelocityDelayed () {}

		public override void OnEnter()
		{
			if ( delay.Value <= 0 )
			{
				CheckVelocity();
				return;
			}
			_startTime = Utilities.GetCurrentGameTime();	
		}

		public override void OnUpdate()
		{
			// Strictly greater: with delay 0.5, the check happens on the first frame after 0.5
			// seconds have passed.
			bool hasElapsed = Utilities.GetElapsedTimeSince( _startTime ) > delay.Value;
			if ( !hasElapsed ) { return; }
			CheckVelocity();
		}

		void CheckVelocity()
		{
			float value = GetAxisValue ();

			// As in the immediate case, zero velocity sends positiveEvent.
			Fsm.Event( value < 0 ? negativeEvent : positiveEvent );
			Finish();
		}

		private float GetAxisValue()
		{
			Rigidbody rb = playerCtrl.rigidbody;
			float result = 0f;

			switch ( axis )
			{
			case Axis.X:
				result = rb.velocity.x;
				break;
			case Axis.Y:
				result = rb.velocity.y;
				break;
			case Axis.Z:
				result = rb.velocity.z;
				break;
			}

			return result;
		}


	}
}
