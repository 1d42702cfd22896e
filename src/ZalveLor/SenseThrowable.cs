using ZalveLor.Conditions;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	[ActionCategory("ZalveLor/Sensors")]
	public class SenseThrowable : PlayerStateAction
	{
		/// <summary>
		/// Name of the child PlayerSensor to watch; the first match wins.
		/// </summary>
		public FsmString sensorName;

		/// <summary>
		/// Check if the entity passed is on a specific layer.
		/// </summary>
		public FsmBool specificLayer;

		/// <summary>
		/// Layer to be checked
		/// </summary>
		[UIHint(UIHint.Layer)]
		public FsmInt layer;

		/// <summary>
		/// Event to raise when sensed.
		/// </summary>
		public FsmEvent sensedEvent;

		/// <summary>
		/// Event to raise as fallback in case the entity is not found.
		/// </summary>
		public FsmEvent fallbackEvent;

		/// <summary>
		/// Variable to store the sensed entity.
		/// </summary>
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeSensedEntity;

		/// <summary>
		/// Also store the sensed entity as a state machine reference in the player.
		/// </summary>
		public FsmBool storeReferenceInPlayer;

		[ArrayEditor(VariableType.Object, "", 0, 0, 65536)]
		public FsmArray conditions;

		/// <summary>
		/// Internal reference to the sensor.
		/// </summary>
		private PlayerSensor _sensor;

		public override void Reset()
		{
			sensorName = null;
			storeSensedEntity = null;
			sensedEvent = null;

			specificLayer = false;
			layer = Layers.Player;
		}

		public override void OnEnter()
		{
			_sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true)
				.FirstOrDefault(s => s.name == sensorName.Value);

			// With no sensor the action finishes without subscribing, and fallbackEvent is not
			// raised.
			if (_sensor == null)
			{
				Debug.LogErrorFormat(LogTag + "Sensor {0} not found.", sensorName.Value);
				Finish();
				return;
			}

			// Entities already inside are checked unconditionally; this action has no
			// skipInitialCheck option.
			_sensor.PlayerFound += OnPlayerEnter;
			CheckPreviouslySensedEntities();
		}

		public override void OnExit()
		{
			if (_sensor != null)
				_sensor.PlayerFound -= OnPlayerEnter;
		}


		/// <summary>
		/// Compare the player with filters before performing the action.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void OnPlayerEnter(object sender, PlayerSensorEventArgs e)
		{
			if (EntityFilter(e.player))
			{
				TriggerSensed(e.player);
			}
		}

		private void CheckPreviouslySensedEntities()
		{
			var entity = _sensor.detectedPlayers.FirstOrDefault(EntityFilter);

			if (entity != null)
			{
				TriggerSensed(entity);
			}
		}

		/// <summary>
		/// Check if the entity is of the right type.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <returns></returns>
		private bool EntityFilter(PlayerController entity)
		{
			// Only Environment entities count as throwables here; character is not configurable.
			var isEnvironment = entity.character == PlayerController.Character.Environment;
			var validLayer = !specificLayer.Value || entity.gameObject.layer == layer.Value;

			return isEnvironment && validLayer && ConditionsAreVerified(entity);
		}

		/// <summary>
		/// Called when the sensor is triggered and all conditions are met.
		/// </summary>
		/// <param name="entity">Entity.</param>
		private void TriggerSensed(PlayerController entity)
		{
			// A destroyed entity throws on gameObject; it is logged and the action keeps waiting,
			// with no event and no Finish.
			try
			{
				storeSensedEntity.Value = entity.gameObject;
				if (storeReferenceInPlayer.Value)
				{
					// The reference is stored under the name of the FSM variable used for
					// storeSensedEntity.
					playerCtrl.AddStateMachineReference(storeSensedEntity.Name, entity.gameObject);
				}

				Fsm.Event(sensedEvent);
				Finish();
			}
			catch (MissingReferenceException)
			{
				Debug.LogError(LogTag + "Nasty MissingReferenceException.");
			}
		}

		private bool ConditionsAreVerified(PlayerController entity)
		{
			var playerCheck = new List<ZalveLor.Conditions.SensePlayerCondition>();
			foreach (var condition in this.conditions.Values)
			{
				ZalveLor.Conditions.SensePlayerCondition c;
				// Elements of the wrong type are logged and skipped rather than failing the whole
				// check.
				try
				{
					c = (ZalveLor.Conditions.SensePlayerCondition)condition;
				}
				catch (InvalidCastException)
				{
					Logger.Log(Channel.PlayerControllerStateMachine, Priority.Error, LogTag + "Invalid cast in SensePlayerCondition, check the conditions that you used");
					continue;
				}
				playerCheck.Add(c);
			}

			// Nulls from the array are dropped; an empty list passes since All on no items is
			// true.
			return playerCheck
				.Where(c => c != null)
				.All(c => c.Check(playerCtrl, entity));
		}
	}
}
