/*
 * Listens for rolls from the player's RollCtrl and sends vertical or horizontal by roll type,
 * storing the roll direction first. Rolls earlier than fromTime seconds after entry are deferred
 * until that moment, and denyIfFatalityWeapon ends the action without an event while a fatality
 * weapon is held.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class RollListener : PlayerStateAction {
		public FsmFloat fromTime;
		public FsmEvent horizontal;
		public FsmEvent vertical;
		public FsmVector3 direction;
		public FsmBool denyIfFatalityWeapon;

		bool _canRoll;
		float _startTime;
		private Coroutine _roller;

		public override void OnEnter() {
			_roller = null;
			_startTime = Utilities.GetCurrentGameTime();
			playerCtrl.RollCtrl.RollPerformed += OnRollPerformed;
		}

		public override void OnExit() {
			if (_roller != null) {
				// Stopping the pending coroutine keeps a deferred event from firing after the
				// state has left.
				StopCoroutine(_roller);
			}
			_roller = null;
			playerCtrl.RollCtrl.RollPerformed -= OnRollPerformed;
		}

		void OnRollPerformed(object sender, RollCtrl.RollPerformedEventArgs e) {
			if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny()) {
				Finish();
				return;
			}

			if (Utilities.GetElapsedTimeSince(_startTime) > fromTime.Value) {
				direction.Value = e.direction;
				playerCtrl.RollDirection = e.direction;
				Fsm.Event(e.type == RollCtrl.RollType.Vertical ? vertical : horizontal);
			} else {
				// Only the first early roll schedules a send: with fromTime 0.5 and a roll at 0.2
				// s, the event fires 0.3 s later with that roll's data, and further early rolls
				// are ignored.
				if (_roller == null) {
					_roller = StartCoroutine(SendEventDelayed(e.direction, e.type));
				}
			}
		}

		IEnumerator SendEventDelayed(Vector3 dir, RollCtrl.RollType type) {
			yield return new WaitForSeconds(fromTime.Value - Utilities.GetElapsedTimeSince(_startTime));
			direction.Value = dir;
			playerCtrl.RollDirection = dir;
			Fsm.Event(type == RollCtrl.RollType.Vertical ? vertical : horizontal);
		}
	}
}
