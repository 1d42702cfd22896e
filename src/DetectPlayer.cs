/*
 * Picks a Rhino-character player seen by a player sensor, stores it in the target variable and
 * sends the acquired event. Players already detected on enter are tried first; otherwise it waits
 * on the sensor's PlayerFound event until one qualifies.
 */
using UnityEngine;
using System.Linq;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/AI")]
public class DetectPlayer : FsmStateAction {
	[Title("Player Sensor")]
	[ObjectType(typeof(PlayerSensor))]
	public FsmObject playerSensorVar;
	public FsmEvent acquiredEvent;
	
	[Title("Picker Player")]
	[ObjectType(typeof(PlayerController))]
	public FsmObject currTargetVar;
	
	private PlayerSensor playerSensor;
	
	public override void Reset()
	{
		acquiredEvent = null;
	}
	
	public override void OnEnter(){
		playerSensor = (PlayerSensor) playerSensorVar.Value;
		// Cleared first, so the variable stays null unless a player is picked in this state.
		currTargetVar.Value = null;
		
		var playerToSelect = playerSensor.detectedPlayers.FirstOrDefault(IsValid);
		if(playerToSelect != null){
			Picked(playerToSelect);
		}
		playerSensor.PlayerFound += onPlayerEnter;
	}
	
	public override void OnExit(){
		playerSensor.PlayerFound -= onPlayerEnter;
	}
	
	private void onPlayerEnter(object sender, PlayerSensorEventArgs args){
		// The Finished check prevents a second pick after the action has ended.
		if(IsValid(args.player) && !Finished){
			Picked(args.player);
		}
	}
	
	private void Picked(PlayerController player){
		currTargetVar.Value = player;
		Fsm.Event(acquiredEvent);
		Finish();
	}
	
	private bool IsValid(PlayerController player){
		return player.character == PlayerController.Character.Rhino;
	}
}
