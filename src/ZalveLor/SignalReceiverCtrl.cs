using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// React to Signals from SignalEmitters, and trigger related UnityEvents based on an arbitrary string identifier.
	/// </summary>
	public class SignalReceiverCtrl : BaseBehaviour
	{
		public SignalEvent[] events;

		/// <summary>
		/// Called from outside, can be referenced as Targets from SignalEmitters.
		///
		/// Will trigger the associated UnityEvent on the SignalReceiver when a SignalEmitter with the Receiver in its targets
		/// calls the Emit(string signalName) function of the receiver with a specific signalName.
		/// </summary>
		/// <param name="signalName">The arbitrary string identifier to test against</param>
		public void Receive(string signalName)
		{
			// SingleOrDefault throws if two events share a signal name, so names must be unique
			// for each receiver.
			var e = this.events.SingleOrDefault(ev => ev.signalName == signalName);

			// An unmapped signal is logged and otherwise ignored.
			if(e == null)
			{
				Debug.LogError($"{LogTag}No event mapped to signal {signalName}");
				return;
			}

			e.action.Invoke();
		}
	}
}
