/*
 * On the first dash notification while the state is active, sends the pressed event for the Input
 * dash state and the released event otherwise, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
public class DashListenerOneButton : PlayerStateAction {
	public FsmEvent pressedEvent;
	public FsmEvent releasedEvent;

	public FsmBool denyIfFatalityWeapon;

	public override void OnEnter(){
		playerCtrl.DashCtrl.DashPerformed += OnGrabPerformed;
	}

	public override void OnExit(){
		playerCtrl.DashCtrl.DashPerformed -= OnGrabPerformed;
	}

	private void OnGrabPerformed(object sender, DashCtrl.DashPerformedEventArgs e){
		// With a fatality weapon held and denyIfFatalityWeapon on, it finishes without sending any
		// event.
		if(denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny()){
			Finish();
			return;
		}

		Fsm.Event(e.state == DashCtrl.DashState.Input ? pressedEvent : releasedEvent);
		Finish();
	}
}
}
