/*
 * On entry, reads the player's rigidbody velocity on the chosen axis and sends negativeEvent if it
 * is below zero, otherwise positiveEvent.
 */
using ZalveLor.Conditions;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class CheckVelocity : PlayerStateAction
	{

		public Axis axis;

		public FsmEvent positiveEvent;
		public FsmEvent negativeEvent;

		public CheckVelocity ()
		{
		}

		public override void OnEnter()
		{
			float value = GetAxisValue ();

			// Zero velocity counts as positive.
			Fsm.Event( value < 0 ? negativeEvent : positiveEvent );
		}

		private float GetAxisValue()
		{
			Rigidbody rb = playerCtrl.rigidbody;
			// An axis value outside X, Y and Z leaves 0 here, which also sends positiveEvent.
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
