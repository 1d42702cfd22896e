/*
 * Switches the player into running after a hold. On entry it starts a coroutine that waits a
 * version-dependent time and then, if the player is still moving horizontally, turns dash on and
 * sends transitionToRunEvent. OnUpdate keeps canAutoRun current from the x speed, and OnExit stops
 * the coroutine if one was started.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class AutoRunListener : PlayerStateAction
	{
		public FsmFloat timeToRun;
		public FsmFloat timeToRunWeak;
		public FsmEvent transitionToRunEvent;

		private Coroutine _lateRunEnabler;
		public override void OnEnter()
		{
			// Fatality allready holds a jump/run weapon slot
			if (playerCtrl.FatalityWeaponSlot.HasAny() || playerCtrl.DashCtrl.DashActive)
			{
				Finish();
				return;
			}
			
			_lateRunEnabler = StartCoroutine(LateEnableRun());
		}

		public override void OnExit()
		{
			if (_lateRunEnabler == null) {
				return;
			}
			
			StopCoroutine(_lateRunEnabler);
			_lateRunEnabler = null;
		}

		public override void OnUpdate()
		{
			if (playerCtrl != null && playerCtrl.rigidbody != null)
				playerCtrl.canAutoRun = (Mathf.Abs(playerCtrl.rigidbody.velocity.x) > .1f);
		}
		
		private IEnumerator LateEnableRun()
		{
			// The "Normal" version waits timeToRunWeak; every other version waits timeToRun.
			yield return new WaitForSeconds(playerCtrl.GetCurrentPlayerVersion().versionName == "Normal"
				? timeToRunWeak.Value
				: timeToRun.Value);
			if (playerCtrl.canAutoRun)
			{
				playerCtrl.DashCtrl.DashActive = true;
				Fsm.Event(transitionToRunEvent);
			}
		}
	}
}
