/*
 * Looks for a knocked-out player in a PlayerSensor and, once one is found, stores it in
 * sensedPlayer, sends sensedEvent and finishes; optional filters restrict the match to one
 * character or one layer. OnEnter subscribes to PlayerFound before scanning the players already
 * detected, and OnExit removes the handler, so only arrivals during the state are heard. A
 * MissingReferenceException from a destroyed player during the scan sends fallBackEvent, when set,
 * and finishes.
 */
using ZalveLor.Sensors;
using System.Linq;
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class SenseKOPlayer : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmEvent sensedEvent;
    public HutongGames.PlayMaker.FsmEvent fallBackEvent;

    [HutongGames.PlayMaker.Title("Player Sensor")]
    [HutongGames.PlayMaker.ObjectType(typeof(PlayerSensor))]
    public HutongGames.PlayMaker.FsmObject playerSensorVar;

    public HutongGames.PlayMaker.FsmBool specificCharacter;
    [HutongGames.PlayMaker.ObjectType(typeof(PlayerController.Character))]
    public HutongGames.PlayMaker.FsmEnum character;

    public HutongGames.PlayMaker.FsmBool specificLayer;
    [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Layer)]
    public HutongGames.PlayMaker.FsmInt layer;

    public HutongGames.PlayMaker.FsmGameObject sensedPlayer;

    private PlayerSensor playerSensor;

    public override void Reset()
    {
        playerSensorVar = null;
        sensedPlayer = null;
        this.sensedEvent = null;

        specificCharacter = false;
        character = null;
        specificLayer = false;
        // Reset gives the optional layer filter the Player layer as its default.
        layer = ZalveLor.Layers.Player;
    }

    public override void OnEnter()
    {
        playerSensor = playerSensorVar.Value as PlayerSensor;

        // Subscribed before the existing players are checked, so a match that leaves the state
        // also unsubscribes in OnExit.
        playerSensor.PlayerFound += onPlayerEnter;

        manageSensedPlayers();
    }

    public override void OnExit()
    {
        playerSensor.PlayerFound -= onPlayerEnter;
    }

    void onPlayerEnter(object sender, PlayerSensorEventArgs e)
    {
        PlayerController.Character character = (PlayerController.Character)this.character.Value;
        int layer = this.layer.Value;

        bool characterCheck = !specificCharacter.Value || e.player.character == character;
        bool layerCheck = !specificLayer.Value || e.player.gameObject.layer == layer;
        // A player counts only if knockedOut is set at the moment PlayerFound fires; a player
        // knocked out later while still inside the sensor is not noticed here.
        bool koCheck = e.player.knockedOut;
        if (characterCheck && layerCheck && koCheck)
        {
            sensedPlayer.Value = e.player.gameObject;
            Fsm.Event(sensedEvent);
            Finish();
        }
    }

    void manageSensedPlayers()
    {
        // This knockedOut filter and the ones added below are deferred until Any and First run
        // inside the try, which is where a destroyed player's MissingReferenceException is caught.
        var playerQuery = from p in playerSensor.detectedPlayers
                          where p.knockedOut
                          select p;

        try
        {
            if (specificCharacter.Value)
            {
                PlayerController.Character character = (PlayerController.Character)this.character.Value;
                playerQuery = from player in playerQuery
                              where player.character == character
                              select player;
            }

            if (specificLayer.Value)
            {
                playerQuery = from player in playerQuery
                              where player.gameObject.layer == layer.Value
                              select player;
            }

            // With several matches, the first in detectedPlayers order is stored; with none, the
            // state keeps waiting on PlayerFound.
            if (playerQuery.Any())
            {
                sensedPlayer.Value = playerQuery.First().gameObject;
                Fsm.Event(sensedEvent);
                Finish();
            }
        }
        catch (UnityEngine.MissingReferenceException)
        {
            if (fallBackEvent != null)
            {
                Fsm.Event(fallBackEvent);
            }
            Finish();
        }
    }
}
