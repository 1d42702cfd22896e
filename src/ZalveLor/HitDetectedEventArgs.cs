/*
 * Event data holding the offending player and the action trigger data.
 */
using System;
using UnityEngine;
using ZalveLor;

namespace ZalveLor
{
	public class HitDetectedEventArgs : EventArgs
	{
		public PlayerController offender;
		public ActionTriggerData data;
	}
}
