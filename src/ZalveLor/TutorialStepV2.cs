/*
 * A serializable tutorial step that re-raises its sensor's player-found event with itself as
 * sender. Unity calls OnAfterDeserialize after assigning serialized fields, and that is where the
 * sensor is wired.
 */
using System;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
	[Serializable]
	public class TutorialStepV2 : ISerializationCallbackReceiver
	{
		public TutorialStepV2()
		{
			if (!ReferenceEquals(sensor, null))
			{
				sensor.PlayerFound += OnPlayerFound;
			}
		}

		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// Wires the step to its sensor once the serialized fields have been assigned.
		/// </summary>
		public void OnAfterDeserialize()
		{
			if (!ReferenceEquals(sensor, null))
			{
				// Removing the handler before adding it keeps one subscription even when
				// deserialization runs repeatedly on the same instance.
				sensor.PlayerFound -= OnPlayerFound;
				sensor.PlayerFound += OnPlayerFound;
			}
		}

		public event EventHandler<StepEventArgs> PlayerFound;

		private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
		{
			// With no subscribers the sensor event is dropped and no StepEventArgs is built.
			if (PlayerFound != null)
			{
				PlayerFound(this, new StepEventArgs
				{
					playerSensorEventArgs = e
				});
			}
		}

		public string promptName;

		public PlayerController enemy;

		public float delay;

		public PlayerSensor sensor;

		/// <summary>
		/// TutorialManagerV2 reads this flag to ignore further player-found events from this step.
		/// </summary>
		public bool done;

		public InputManager.InputAction[] requiredInputs;

		public bool useGlobalEvent;

		public string eventName;
	}
}
