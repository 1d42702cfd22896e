using ZalveLor;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sense the player controller using PlayerSensors.
/// </summary>
[ActionCategory("ZalveLor")]
public class SensePlayerBarrel : PlayerStateAction
{
	/// <summary>
	/// Event to raise when sensed.
	/// </summary>
  	public FsmEvent sensedEvent;
	/// <summary>
	/// Player sensor FsmVar
	/// </summary>
  	[TitleAttribute("Player Sensor")]
	[ObjectType(typeof(PlayerSensor))]
  	public FsmObject playerSensorVar;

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
	/// Check if the entity passed is on a specific layer.
	/// </summary>
	public FsmBool specificLayer;

	/// <summary>
	/// Layer to be checked
	/// </summary>
	[UIHint(UIHint.Layer)]
	public FsmInt layer;

	/// <summary>
	/// Variable to store the sensed entity.
	/// </summary>
	public FsmGameObject sensedPlayer;

  	/// <summary>
  	/// Only targetFsm is read, to look up an FSM on the sensed object; targetVariable is not read
  	/// here.
  	/// </summary>
  	public FsmString targetFsm;
  	public FsmString targetVariable;

  	/// <summary>
  	/// PlayerSensor reference
  	/// </summary>
	private PlayerSensor playerSensor;

	public override void Reset()
	{
		playerSensorVar = null;
		sensedPlayer = null;
		sensedEvent = null;
		specificCharacter = false;
		// Character stays null until set in the inspector; it is cast in onPlayerEnter even when
		// specificCharacter is false.
		character = null;
		specificLayer = false;
		layer = Layers.Player;
	}

	/// <summary>
	/// Check if the sensed player is a barrel.
	/// </summary>
	/// <returns><c>true</c> if it is a player barrel, <c>false</c> otherwise.</returns>
	private bool IsPlayerBarrel()
	{
		// Compares the FsmGameObject variable's name, not the sensed object's name; only a
		// variable named Barrel that holds an object passes.
		return sensedPlayer.Name == "Barrel" && sensedPlayer.Value != null;
	}

	/// <summary>
	/// Check if the player barrel is in horizontal position.
	/// </summary>
	/// <returns><c>true</c> if its horizontal, <c>false</c> otherwise.</returns>
	private bool IsBarrelHorizontal()
	{
		// The FSM found here is not used; horizontality comes from BarrelProperties alone.
		PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(sensedPlayer.Value, targetFsm.Value);
		BarrelProperties barrelProp = sensedPlayer.Value.GetComponent<BarrelProperties>();

		// Requires sensedPlayer to hold an object with BarrelProperties when this runs.
		return barrelProp.IsHorizontal;
	} 

	#region State\Behaviour

	/// <summary>
	/// The barrel check reads sensedPlayer as it stands on entry, before anything new is stored.
	/// </summary>
	public override void OnEnter()
	{
		Debug.Log("Entered SensePlayerBarrel");
		// The sensor comes from the FSM variable, not from a name search, and is not null-checked.
		playerSensor = playerSensorVar.Value as PlayerSensor;
		playerSensor.PlayerFound += onPlayerEnter;

		// The sensor's current contents are only scanned while the stored barrel is upright.
		if (IsPlayerBarrel() && !IsBarrelHorizontal())
		{
			manageSensedPlayers();
		}
	}

	public override void OnExit()
	{
		Debug.Log("Exited barrel sense");
		playerSensor.PlayerFound -= onPlayerEnter;
	}

	#endregion

	/// <summary>
	/// Raised when the player enters on the sensor range.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	private void onPlayerEnter(object sender, PlayerSensorEventArgs e)
	{
		// Both values are read on every entry event, so inspector changes between events take
		// effect.
		var charToBeChecked = (PlayerController.Character)character.Value;
		var layerToBeChecked = layer.Value;

		var validCharacter = !specificCharacter.Value ||  e.player.character == charToBeChecked;
		var validLayer = !specificLayer.Value || e.player.gameObject.layer == layerToBeChecked;

		// The barrel checks again use the stored sensedPlayer, not the entering entity.
		if (validCharacter && validLayer && IsPlayerBarrel() && 
			!IsBarrelHorizontal())
		{
			sensedPlayer.Value = e.player.gameObject;
			Fsm.Event(sensedEvent);
			Finish();
		}
	}

	/// <summary>
	/// Manages the sensed players and put the desired character on the FsmVar that will be the one that kills.
	/// </summary>
	private void manageSensedPlayers()
	{
		// The query is lazy; filters are applied in turn and only run at Any and First.
		IEnumerable<PlayerController> sensedPlayers = playerSensor.detectedPlayers;

		if (specificCharacter.Value)
		{
			var charToBeChecked = (PlayerController.Character)character.Value;
			sensedPlayers = sensedPlayers.Where(player => player.character == charToBeChecked);
		}

		if (specificLayer.Value)
		{
			sensedPlayers = sensedPlayers.Where(player => player.gameObject.layer == layer.Value);
		}

		if (sensedPlayers.Any())
		{
			// The first match in detectedPlayers order wins when several qualify.
			sensedPlayer.Value = sensedPlayers.First().gameObject;
			Fsm.Event(sensedEvent);
			Finish();
		}
	}
}
