/*
 * Event data pairing an AccessCard key with its owning PlayerController.
 */
using System;

namespace ZalveLor.Gate
{
	public class GateKeyEventArgs : EventArgs 
	{
		public AccessCard key;
		public PlayerController ownerPlayer;
	}
}
