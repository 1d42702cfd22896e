/*
 * Checks whether the target's current move is the configured special move, sends eventIfMove or
 * eventIfNotMove, then finishes. Having no current move counts as not performing it.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class IsPerformingSpecialMove : PlayerStateAction
	{
		public FsmOwnerDefault target;

		public SpecialMovesManager.SpecialMoveType specialMove;

		public FsmEvent eventIfMove;

		public FsmEvent eventIfNotMove;

		private PlayerController _target;

		public override void OnEnter()
		{
			_target = base.Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			if (_target.CurrentMove != null)
			{
				base.Fsm.Event((_target.CurrentMove.moveName != specialMove) ? eventIfNotMove : eventIfMove);
				Finish();
				return;
			}
			base.Fsm.Event(eventIfNotMove);
			Finish();
		}
	}
}
