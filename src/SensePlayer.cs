/*
 * Sends an FSM event when a player sensor reports a player that passes optional character and
 * layer filters, and stores that player's GameObject. On entry it subscribes to the sensor's
 * PlayerFound event. Unless skipCheck is set, it also checks the players the sensor already holds.
 * Both paths apply the same filters and fire sensedEvent on a match or fallBackEvent otherwise.
 * OnExit unsubscribes through the playerSensor field cached in OnEnter.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using ZalveLor;
using ZalveLor.Sensors;

[ActionCategory("ZalveLor")]
public class SensePlayer : PlayerStateAction
{
    public FsmEvent sensedEvent;
    public FsmEvent fallBackEvent;

    [TitleAttribute("Player Sensor")]
    [ObjectType(typeof(PlayerSensor))]
    public FsmObject playerSensorVar;

    public FsmBool specificCharacter;

    [ObjectType(typeof(PlayerController.Character))]
    public FsmEnum character;

    public FsmBool specificLayer;

    [UIHint(UIHint.Layer)]
    public FsmInt layer;
    /// <summary>
    /// Set this to react only to players found after entry; players already in the sensor's list
    /// are then ignored.
    /// </summary>
    public FsmBool skipCheck;

    /// <summary>
    /// When false, both the event handler and the initial check return without firing either event,
    /// so the state has to leave through other transitions.
    /// </summary>
    public FsmBool condition;

    public FsmGameObject sensedPlayer;

    PlayerSensor playerSensor;

    public override void Reset()
    {
        playerSensorVar = null;
        sensedPlayer = null;
        sensedEvent = null;
        specificCharacter = false;
        character = null;

        skipCheck = false;
        condition = true;

        specificLayer = false;
        layer = Layers.Player;
    }

    /// <summary>
    /// The event subscription catches fighters that arrive while the state is active, and the
    /// existing detections are then checked.
    /// </summary>
    public override void OnEnter()
    {
        // The cast uses as, so a variable holding anything other than a PlayerSensor yields null
        // here.
        playerSensor = playerSensorVar.Value as PlayerSensor;

        // Subscribed on every entry, before the check below, and removed in OnExit, so each
        // activation of the state holds exactly one handler.
        playerSensor.PlayerFound += onPlayerEnter;
        
        if (!skipCheck.Value)
        {
            ManageSensedPlayers();
        }
    }

    public override void OnExit()
    {
        playerSensor.PlayerFound -= onPlayerEnter;
    }

    /// <summary>
    /// Handles one newly found player. A mismatch fires fallBackEvent but does not Finish, so the
    /// action keeps listening. A match stores the player, fires sensedEvent and finishes. Example:
    /// with specificLayer true and layer set to Player, a player arriving on another layer fires
    /// only fallBackEvent.
    /// </summary>
    private void onPlayerEnter(object sender, PlayerSensorEventArgs e)
    {
        if (!condition.Value)
            return;

        var _character = (PlayerController.Character) character.Value;
        var _layer = layer.Value;

        var isSameCharacter = !specificCharacter.Value
            || e.player.character == _character;

        var isSameLayer = !specificLayer.Value
            || e.player.gameObject.layer == _layer;

        if (isSameCharacter && isSameLayer)
        {
            sensedPlayer.Value = e.player.gameObject;
            Fsm.Event(sensedEvent);
            Finish();
        }
        else
        {
            Fsm.Event(fallBackEvent);
        }
    }

    /// <summary>
    /// Checks the sensor's current list. The Where filters are lazy and run only inside Any and
    /// First. If a destroyed player is reached there, the MissingReferenceException is caught: the
    /// action fires fallBackEvent if one is set and then finishes. With both filters off, the first
    /// detected player wins.
    /// </summary>
    private void ManageSensedPlayers()
    {
        IEnumerable<PlayerController> players = playerSensor.detectedPlayers;

        if (!condition.Value)
            return;

        try
        {            
            if (specificCharacter.Value)
            {
                // The character is read once into a local, but the layer filter reads layer.Value
                // each time the query runs.
                var _character = (PlayerController.Character)character.Value;
                players = players.Where(player => player.character == _character);
            }

            if (specificLayer.Value)
            {
                players = players.Where(player => player.gameObject.layer == layer.Value);
            }

            if (players.Any())
            {
                sensedPlayer.Value = players.First().gameObject;
                Fsm.Event(sensedEvent);
                Finish();
            }
            else
            {
                // Unlike the event path, an empty result here also finishes the action.
                Fsm.Event(fallBackEvent);
                Finish();
            }
        }
        catch (MissingReferenceException)
        {
            if (fallBackEvent != null)
            {
                Fsm.Event(fallBackEvent);
            }

            Finish();
        }
    }
}
