/*
 * On entry, sends eventIfEquals when the target's current player version matches compareWith,
 * otherwise eventIfDifferent, then finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class CheckPlayerVersion : PlayerStateAction
	{
		public FsmOwnerDefault target;
		public PlayerVersion compareWith;

		public FsmEvent eventIfEquals;
		public FsmEvent eventIfDifferent;

		PlayerController _target;

		public CheckPlayerVersion ()
		{
		}

		public override void OnEnter()
		{
			_target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();

			Fsm.Event( _target.GetCurrentPlayerVersion() == compareWith ? eventIfEquals : eventIfDifferent );
			Finish();
		}
	}
}
