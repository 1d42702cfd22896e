using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Emits Signals, which are messages that a method can be "emitted" and receiving objects can "trap" and perform actions on
	/// depending on arbitrary strings if they are assigned a listener matching those signals.
	/// 
	/// A SignalEmitter can know several SignalReceivers as "targets", which it will send its signals to.
	///  They act like an array of RPC Targets.
	/// </summary>
	public class SignalEmitterCtrl : BaseBehaviour
	{
		/// <summary>
		/// Every receiver here gets every signal, and a null entry throws partway through the loop.
		/// </summary>
		public SignalReceiverCtrl[] targets;


		/// <summary>
		/// Sends the specific Signal out to the Receivers, which can then react accordingly.
		/// </summary>
		/// <param name="signalName">The receivers' arbitrary string identifier</param>
		public void Emit(string signalName)
		{
			// Receivers are called in array order and at once, with no queueing.
			foreach(var receiver in this.targets)
			{
				receiver.Receive(signalName);
			}
		}
	}
}
