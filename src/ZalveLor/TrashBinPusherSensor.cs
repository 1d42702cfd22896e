using System;
using UnityEngine;
using Rewired;

namespace ZalveLor
{
	/// <summary>
	/// Event data carrying the detected pusher, despite the field's name.
	/// </summary>
	public class TrashBinPusherFoundEventArgs : EventArgs
	{
		public TrashBinPushCtrl trashBin;
	}

	[RequireComponent(typeof(Collider))]
	public class TrashBinPusherSensor : PlayerBehaviour 
	{
		public bool sensingTrashBinPusher;

		public TrashBinPushCtrl SensedTrashBinPusher { get; private set; }

		public event EventHandler<TrashBinPusherFoundEventArgs> TrashBinPusherFound;
		public event EventHandler<TrashBinPusherFoundEventArgs> TrashBinPusherLost;

		/// <summary>
		/// Only colliders carrying a TrashBinPushCtrl affect the state or raise events.
		/// </summary>
		void OnTriggerEnter(Collider other)
		{
			var tbc = other.GetComponent<TrashBinPushCtrl>();

			if (tbc != null)
			{
				sensingTrashBinPusher = true;
				SensedTrashBinPusher = tbc;

				if (TrashBinPusherFound != null)
					TrashBinPusherFound(this, new TrashBinPusherFoundEventArgs { trashBin = tbc });
			}
		}

		void OnTriggerExit(Collider other)
		{
			var tbc = other.GetComponent<TrashBinPushCtrl>();

			if (tbc != null)
			{
				// Only one pusher is tracked, so any pusher leaving clears the state even if
				// another is still inside.
				sensingTrashBinPusher = false;
				SensedTrashBinPusher = null;

				if (TrashBinPusherLost != null)
					TrashBinPusherLost(this, new TrashBinPusherFoundEventArgs { trashBin = tbc });
			}
		}
	}
}
