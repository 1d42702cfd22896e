using System;
using System.Linq;
using ZalveLor.Conditions;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Raises onBarrelEvent once when an environment entity carrying BarrelProperties, other than
	/// an ExplosiveThrow barrel, enters the named sensor and passes the conditions, then finishes.
	/// </summary>
	[ActionCategory("ZalveLor/Sensors")]
	public class SenseLandOnBarrel : PlayerStateAction
	{
		public FsmString sensorName;
		public FsmEvent onBarrelEvent;

		[ArrayEditor(VariableType.Object, "", 0, 0, 65536)]
		public FsmArray conditions;

		[UIHint(UIHint.Variable)]
		public FsmGameObject storeSensedEntity;

		/// <summary>
		/// Internal reference to the sensor.
		/// </summary>
		private PlayerSensor _sensor;

		public override void Reset()
		{
			sensorName = null;
			storeSensedEntity = null;
			onBarrelEvent = null;
		}

		public override void OnEnter()
		{
			// The first child sensor whose name matches is used; inactive children are searched
			// too.
			_sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true)
				.FirstOrDefault(s => s.name == sensorName.Value);

			// With no sensor the action finishes without subscribing, so no event can be raised
			// from this state.
			if (_sensor == null)
			{
				Debug.LogErrorFormat(LogTag + "Sensor {0} not found.", sensorName.Value);
				Finish();
				return;
			}

			// Only entries after this point are seen; entities already inside the sensor are not
			// checked.
			_sensor.PlayerFound += OnPlayerEnter;
		}

		public override void OnExit()
		{
			if (_sensor != null)
			{
				_sensor.PlayerFound -= OnPlayerEnter;
			}
		}


		/// <summary>
		/// Compare the player with filters before performing the action.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void OnPlayerEnter(object sender, PlayerSensorEventArgs e)
		{
			if (Filter(e.player) && AreConditionsValid(e.player))
			{
				TriggerSensed(e.player);
			}
		}

		/// <summary>
		/// Check if the entity is of the right type.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <returns></returns>
		private bool Filter(PlayerController entity)
		{
			BarrelProperties barrelProperties = entity.GetComponent<BarrelProperties>();
			// The entity must be Environment and carry BarrelProperties; a missing component
			// yields false, not an exception.
			bool isEnvironment = entity.character == PlayerController.Character.Environment && barrelProperties != null;
			// ExplosiveThrow barrels are rejected; every other barrel type passes.
			bool barrelIsAlive = barrelProperties != null?barrelProperties.BarrelType != BarrelProperties.EBarrelType.ExplosiveThrow:false;
			return isEnvironment && barrelIsAlive;
		}

		/// <summary>
		/// Called when the sensor is triggered and all conditions are met.
		/// </summary>
		/// <param name="entity">Entity.</param>
		private void TriggerSensed(PlayerController entity)
		{
			// The entity is stored before the event so states reached by onBarrelEvent can read
			// it.
			storeSensedEntity.Value = entity.gameObject;

			Fsm.Event(onBarrelEvent);
			Finish();
		}

		/// <summary>
		/// Check the conditions associated to this task.
		/// </summary>
		/// <param name="entity">Entity to check.</param>
		/// <returns></returns>
		private bool AreConditionsValid(PlayerController entity)
		{
			// Throws if any element is not a BarrelTypeCondition; the conditions receive null as
			// the first argument.
			return conditions.Values.Cast<BarrelTypeCondition>().All(c => c.Check(null, entity));
		}
	}
}
