/*
 * Wraps a sensor's player-found arguments so a tutorial step can re-raise them.
 */
using ZalveLor.Sensors;
using UnityEngine;
using System;

namespace ZalveLor
{
	public class StepEventArgs : EventArgs
	{
		public PlayerSensorEventArgs playerSensorEventArgs;
	}
}
