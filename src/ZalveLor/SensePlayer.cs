using ZalveLor;
using ZalveLor.Conditions;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Sense the player controller using PlayerSensors.
	/// </summary>
	[ActionCategory("ZalveLor")]
	public class SensePlayer : PlayerStateAction
	{
		/// <summary>
		/// The name of the sensor.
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
		/// Ckeck if the player is flying or not.
		/// </summary>
		public FsmBool requireAirborne;

		/// <summary>
		/// Check if the entity passed is of a specific character.
		/// </summary>
		public FsmBool specificCharacter;

		/// <summary>
		/// Character to check.
		/// </summary>
		[ObjectType(typeof(PlayerController.Character))]
		public FsmEnum character;

		/// <summary>
		/// Ignore sensing the player if it has been previously detected when the state was entered.
		/// </summary>
		public FsmBool skipInitialCheck;

		/// <summary>
		/// Conditions to check when detecting the player.
		/// </summary>
		[ArrayEditor(VariableType.Object, "", 0, 0, 65536)]
		public FsmArray conditions;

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
		/// Set in OnEnter; OnExit unsubscribes through it, so it must be assigned there.
		/// </summary>
		private PlayerSensor sensor;

		public override void Reset()
		{
			sensorName = null;
			storeSensedEntity = null;
			sensedEvent = null;

			specificLayer = false;
			layer = Layers.Player;

			specificCharacter = false;
			skipInitialCheck = false;
			// Character only matters when specificCharacter is true.
			character = PlayerController.Character.Rhino;
		}

		#region State\Behaviour

		public override void OnEnter()
		{
			// The first child sensor whose name matches wins, including inactive children.
			sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true)
				.FirstOrDefault(s => s.name == sensorName.Value);

			// With no sensor the action finishes without subscribing and neither sensedEvent nor
			// fallbackEvent is raised.
			if (sensor == null)
			{
				Debug.LogErrorFormat(LogTag + "Sensor {0} not found.", sensorName.Value);
				Finish();
				return;
			}

			// Subscription comes before the initial check, so if that check fires and the state
			// exits, OnExit removes the handler.
			sensor.PlayerFound += onPlayerEnter;

			// Entities already inside the volume are checked too, so one standing there on entry
			// fires at once.
			if (!skipInitialCheck.Value)
			{
				checkPreviouslySensedEntities();
			}
		}

		public override void OnExit()
		{
			if (sensor != null)
			{
				sensor.PlayerFound -= onPlayerEnter;
			}
		}

		#endregion

		/// <summary>
		/// Raised when the player enters on the sensor range.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void onPlayerEnter(object sender, PlayerSensorEventArgs e)
		{
			if (filter(e.player))
			{
				triggerSensed(e.player);
			}
		}

		/// <summary>
		/// Checks if there are previously sensed entities inside the sensor volume.
		/// </summary>
		private void checkPreviouslySensedEntities()
		{
			// Null entries are dropped by filter, so the trailing null test never rejects a
			// survivor.
			var entity = sensor.detectedPlayers.Where(filter).FirstOrDefault(e => e != null);

			if (entity != null)
			{
				triggerSensed(entity);
			}
		}

		/// <summary>
		/// Filter the entity using the PlayerController properties and the FSM conditions.
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		private bool filter(PlayerController entity)
		{
			// A destroyed or absent controller is rejected before any member access.
			if (entity == null)
			{
				return false;
			}

			var validCharacter = !specificCharacter.Value || entity.character == (PlayerController.Character)character.Value;
			var validLayer = !specificLayer.Value || entity.gameObject.layer == layer.Value;

			var fsmConditions = new List<SensePlayerCondition>();
			// Elements that are not SensePlayerCondition are logged and skipped, so they never
			// block detection.
			foreach (var condition in conditions.Values)
			{
				var c = condition as SensePlayerCondition;
				if (c == null)
				{
					Debug.Log(LogTag + "Cannot cast condition. Type is " + (condition == null ? "null" : condition.GetType().ToString()));
				}
				else
				{
					fsmConditions.Add(c);
				}
			}

			// An empty or fully skipped list passes, because All on no items is true.
			var conditionsAreValid = fsmConditions.All(c => c.Check(playerCtrl, entity));

			// With requireAirborne set, only entities whose grounded flag is false pass.
			var validAirStatus = !requireAirborne.Value || !entity.grounded;
			return validCharacter && validLayer && validAirStatus && conditionsAreValid;
		}

		/// <summary>
		/// Triggers the sensed event.
		/// </summary>
		/// <param name="entity">Entity.</param>
		private void triggerSensed(PlayerController entity)
		{
			// The entity is stored before the event so the next state can read it.
			storeSensedEntity.Value = entity.gameObject;
			Fsm.Event(sensedEvent);
			Finish();
		}
	}
}
