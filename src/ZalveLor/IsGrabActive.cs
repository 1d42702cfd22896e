/*
 * While the state is active, listens to the player's grab controller and sends the pressed or
 * released event that matches each grab. When denyIfFatalityWeapon is set and the fatality weapon
 * slot holds anything, it finishes instead.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class IsGrabActive : PlayerStateAction
	{
		public FsmEvent pressedEvent;

		public FsmEvent releasedEvent;

		public FsmBool denyIfFatalityWeapon;

		public override void OnEnter()
		{
			playerCtrl.GrabCtrl.GrabPerformed += OnGrabPerformed;
		}

		public override void OnExit()
		{
			playerCtrl.GrabCtrl.GrabPerformed -= OnGrabPerformed;
		}

		private void OnGrabPerformed(object sender, GrabCtrl.GrabPerformedEventArgs e)
		{
			if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
			{
				Finish();
			}
			else
			{
				Fsm.Event((e.state == GrabCtrl.GrabState.Pressed) ? pressedEvent : releasedEvent);
			}
		}
	}
}
