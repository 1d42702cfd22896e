using ZalveLor;
using ZalveLor.Conditions;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Sense the player controller using PlayerSensors.
	/// </summary>
	public class SensePlayerGeneric : FsmStateAction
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
		public GameObjectCondition[] conditions;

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
			character = PlayerController.Character.Rhino;
		}

		#region State\Behaviour

		public override void OnEnter()
		{
			// Searches the owning GameObject, not a player controller, so it also works on
			// non-player FSMs.
			sensor = Owner.GetComponentsInChildren<PlayerSensor>(true)
				.FirstOrDefault(s => s.name == sensorName.Value);

			// With no sensor the action finishes without subscribing, and fallbackEvent is not
			// raised.
			if (sensor == null)
			{
				Debug.LogErrorFormat("Sensor {0} not found.", sensorName.Value);
				Finish();
				return;
			}

			sensor.PlayerFound += onPlayerEnter;

			// The initial scan runs after subscribing, so an entity already inside fires
			// immediately and OnExit still removes the handler.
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
			// filter already rejects nulls, so the trailing null test never removes anything.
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
			// Destroyed or absent controllers are rejected before any member access.
			if (entity == null)
			{
				return false;
			}

			var validCharacter = !specificCharacter.Value || entity.character == (PlayerController.Character)character.Value;
			var validLayer = !specificLayer.Value || entity.gameObject.layer == layer.Value;

			// Conditions receive GameObjects, the owner then the entity; an empty array passes.
			var conditionsAreValid = conditions
				.All(c => c.Check(Owner, entity.gameObject));

			return validCharacter && validLayer && conditionsAreValid;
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
