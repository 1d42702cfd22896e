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
	public class SensePlayerPolling : PlayerStateAction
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
		/// Variable to store the sensed entity.
		/// </summary>
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeSensedEntity;

		/// <summary>
		/// Set in OnEnter; OnUpdate assumes it is not null.
		/// </summary>
		private PlayerSensor sensor;
		/// <summary>
		/// Snapshot of detectedPlayers from the last frame, used to spot new arrivals by
		/// difference.
		/// </summary>
		private HashSet<PlayerController> _lastPlayers;

		public override void Reset()
		{
			sensorName = null;
			storeSensedEntity = null;
			sensedEvent = null;

			specificLayer = false;
			layer = Layers.Player;

			specificCharacter = false;
			skipInitialCheck = false;
			character = PlayerController.Character.Rhino;
		}

		#region State\Behaviour

		public override void OnEnter()
		{
			sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true)
				.FirstOrDefault(s => s.name == sensorName.Value);

			if (sensor == null)
			{
				Debug.LogErrorFormat(LogTag + "Sensor {0} not found.", sensorName.Value);
				Finish();
				return;
			}

			if (!skipInitialCheck.Value)
			{
				// If this fires, Finish is called, though the snapshot below is still taken.
				checkPreviouslySensedEntities();
			}

			// Seeding with current contents keeps those already present from counting as new on
			// the first update.
			_lastPlayers = new HashSet<PlayerController>(sensor.detectedPlayers);
		}

		public override void OnExit()
		{
			
		}

		public override void OnUpdate()
		{
			// Only entries absent from last frame's snapshot count as arrivals, like an enter
			// event built by polling.
			var notDetectedPlayers = sensor.detectedPlayers.Except(_lastPlayers);

			foreach (var notDetectedPlayer in notDetectedPlayers)
			{
				// The sensor is passed as sender to match the event-driven handler's signature.
				onPlayerEnter(sensor, new PlayerSensorEventArgs() { player = notDetectedPlayer });
			}

			// The snapshot is rebuilt every frame, so an entity that leaves and re-enters is seen
			// as new again.
			_lastPlayers = new HashSet<PlayerController>(sensor.detectedPlayers);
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
			// The reachability check runs before filter, so a destroyed entity is skipped before
			// filter touches it.
			var entity = sensor.detectedPlayers.Where(e => {
				try
				{
					// Touching gameObject throws MissingReferenceException for a destroyed
					// controller; such entries are skipped.
					var go = e.gameObject;
					return true;
				}
				catch (MissingReferenceException)
				{
					Debug.LogError(LogTag + "Nasty MissingReferenceException.");
					return false;
				}
			}).Where(filter).FirstOrDefault();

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
			var validCharacter = !specificCharacter.Value || entity.character == (PlayerController.Character)character.Value;
			var validLayer = !specificLayer.Value || entity.gameObject.layer == layer.Value;

			// Throws if any element is not a SensePlayerCondition, and there is no null guard on
			// entity.
			var conditionsAreValid = conditions.Values.Cast<SensePlayerCondition>()
				.All(c => c.Check(playerCtrl, entity));

			return validCharacter && validLayer && conditionsAreValid;
		}

		/// <summary>
		/// Triggers the sensed event.
		/// </summary>
		/// <param name="entity">Entity.</param>
		private void triggerSensed(PlayerController entity)
		{
			storeSensedEntity.Value = entity.gameObject;
			Fsm.Event(sensedEvent);
			Finish();
		}
	}
}
