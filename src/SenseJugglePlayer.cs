/*
 * Stores a player and sends sensedEvent once a PlayerSensor holds a player on the Projectile
 * layer, optionally also matching one character and one layer. On entry it subscribes to the
 * sensor's PlayerFound event, then checks the players already detected, so both present and newly
 * arriving players are caught; OnExit unsubscribes. If a detected player's object is destroyed
 * during the check, fallBackEvent is sent instead.
 */
using ZalveLor.Sensors;
using System.Linq;
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class SenseJugglePlayer : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmEvent sensedEvent;
    public HutongGames.PlayMaker.FsmEvent fallBackEvent;

    [ HutongGames.PlayMaker.Title("Player Sensor")]
    [ HutongGames.PlayMaker.ObjectType(typeof(PlayerSensor))]
    public HutongGames.PlayMaker.FsmObject playerSensorVar;

    public HutongGames.PlayMaker.FsmBool specificCharacter;
    [ HutongGames.PlayMaker.ObjectType(typeof(PlayerController.Character))]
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
        // By default the optional layer filter targets the Player layer.
        layer = ZalveLor.Layers.Player;
    }

    public override void OnEnter()
    {
        playerSensor = playerSensorVar.Value as PlayerSensor;

        // Subscribed before the players already inside the sensor are checked, so a match that
        // leaves the state also unsubscribes in OnExit.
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

        // Each optional filter passes when its toggle is off; with specificCharacter false, any
        // character passes, while the Projectile layer check always applies.
        bool characterCheck = !specificCharacter.Value || e.player.character == character;
        bool layerCheck = !specificLayer.Value || e.player.gameObject.layer == layer;
        // With specificLayer on, layer must also be Projectile for any player to match, because
        // this check already demands that layer; the default Player layer then matches nobody.
        bool juggledCheck = (e.player.gameObject.layer == ZalveLor.Layers.Projectile);
        if (characterCheck && layerCheck && juggledCheck)
        {
            sensedPlayer.Value = e.player.gameObject;
            Fsm.Event(sensedEvent);
            Finish();
        }
    }

    void manageSensedPlayers()
    {
        // LINQ queries are lazy, so these filters only run at Any and First inside the try, where
        // a destroyed player raises MissingReferenceException.
        var playerQuery = from p in playerSensor.detectedPlayers
                          where p.gameObject.layer == ZalveLor.Layers.Projectile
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

            // First returns the earliest match in detectedPlayers order.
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
