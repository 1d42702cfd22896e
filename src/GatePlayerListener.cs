/*
 * Watches every player sensor under a gate, inactive ones included. It sends one event while any
 * player is detected and another when none are. Each found or lost notification recounts the
 * detected players across all sensors instead of tracking changes. The sensor list gathered in
 * OnEnter is reused in OnExit to unsubscribe.
 */
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using UnityEngine;

[ActionCategory("ZalveLor/Gate")]
public class GatePlayerListener : FsmStateAction {
    public FsmOwnerDefault gateObject;

    public FsmEvent somePlayersEvent;

    public FsmEvent noPlayersEvent;

    private IEnumerable<PlayerSensor> playerSensors;

    public override void Reset() {
        somePlayersEvent = null;
        noPlayersEvent = null;
    }

    public override void OnEnter() {
        this.playerSensors = Fsm.GetOwnerDefaultTarget(this.gateObject).GetComponentsInChildren<PlayerSensor>(true);
        foreach (var playerSensor in this.playerSensors) {
            playerSensor.PlayerFound += this.onPlayerFound;
            playerSensor.PlayerLost += this.onPlayerLost;
        }

        // The count is checked after subscribing, so the state reacts at once to players already
        // present and an event that leaves the state still has OnExit remove the handlers.
        this.checkPlayersCount();
    }

    public override void OnExit() {
        foreach (var playerSensor in this.playerSensors) {
            playerSensor.PlayerFound -= this.onPlayerFound;
            playerSensor.PlayerLost -= this.onPlayerLost;
        }
    }

    private void onPlayerFound(object sender, PlayerSensorEventArgs e) {
        this.checkPlayersCount();
    }

    private void onPlayerLost(object sender, PlayerSensorEventArgs e) {
        this.checkPlayersCount();
    }

    private int playersCount {
        get {
            var playersCount = 0;
            foreach (var playerSensor in this.playerSensors) {
                // The total is summed across sensors, so a player seen by two sensors adds two;
                // only whether the total is above zero matters.
                playersCount += playerSensor.detectedPlayers.Count;
            }

            return playersCount;
        }
    }

    /// <summary>
    /// This runs on every found or lost notification, so the same event can be sent again while the
    /// count stays above zero.
    /// </summary>
    private void checkPlayersCount() {
        if (this.playersCount > 0) {
            Fsm.Event(this.somePlayersEvent);
        } else {
            Fsm.Event(this.noPlayersEvent);
        }
    }
}
