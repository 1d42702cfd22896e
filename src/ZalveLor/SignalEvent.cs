using System;
using UnityEngine.Events;

namespace ZalveLor
{
	/// <summary>
	/// A structure associating a Signal with its corresponding UnityEvent.
	/// </summary>
	[Serializable]
	public class SignalEvent
	{
		/// <summary>
		/// Compared with an exact, case-sensitive match.
		/// </summary>
		public string signalName;
		public UnityEvent action;
	}
}
