/*
 * Raises the named global event through EventsManager on entry, either at once or after
 * triggerDelay seconds in a coroutine. Delays below 0.001, including zero and negative values,
 * count as immediate.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

namespace ZalveLor {

	public class TriggerEvent : FsmStateAction {
		public FsmString eventName;
		public FsmFloat triggerDelay;

		public override void OnEnter() {
			if (triggerDelay.Value < 0.001f)
				EventsManager.TriggerEvent(eventName.Value);
			else
				StartCoroutine(TriggerDelayedEvent());
		}

		IEnumerator TriggerDelayedEvent() {
			yield return new WaitForSeconds(triggerDelay.Value);

			EventsManager.TriggerEvent(eventName.Value);
		}
	}
}
