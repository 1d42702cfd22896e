/*
 * On entry, sends eventIfRight when relativeTo lies at a greater x than owner, otherwise
 * eventIfLeft.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class CheckRelativePosition : FsmStateAction
	{
		public FsmOwnerDefault owner;
		public FsmOwnerDefault relativeTo;

		public FsmEvent eventIfRight;
		public FsmEvent eventIfLeft;

		GameObject _owner;
		GameObject _relativeTo;

		public CheckRelativePosition ()
		{
		}

		public override void OnEnter()
		{
			_owner = Fsm.GetOwnerDefaultTarget(owner);
			_relativeTo = Fsm.GetOwnerDefaultTarget( relativeTo );

			// Equal x positions count as left.
			Fsm.Event( _relativeTo.transform.position.x > _owner.transform.position.x ? eventIfRight : eventIfLeft );
		}
	}
}
