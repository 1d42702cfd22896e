/*
 * Pulls every player hit by this player's child Trigger components while the state is active.
 * OnEnter subscribes OnPlayerHit to each trigger. Each hit builds a SmoothPullPlayer action bound
 * to the same Fsm, State and Owner. This action then drives every puller it created by forwarding
 * OnUpdate and OnExit to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DragHitPlayers : PlayerStateAction
{
    public FsmVector3 offset;
    public FsmFloat pullTime;
    public FsmGameObject enemy;

    List<Trigger> _triggers;
    List<PlayerController> _snappedPlayers;
    List<SmoothPullPlayer> pullPlayers;

    public override void Reset()
    {
        offset = null;
        pullTime = 0.05f;
    }

    public override void OnEnter()
    {
        _snappedPlayers = new List<PlayerController>();
        pullPlayers = new List<SmoothPullPlayer>();
        // Triggers are captured once on enter so OnExit unsubscribes from the same set; without
        // that unsubscribe, handlers would stack up on each re-entry.
        _triggers = playerCtrl.GetComponentsInChildren<Trigger>().ToList();
        foreach (var trigger in _triggers)
        {
            trigger.PlayerHit += OnPlayerHit;
        }
    }

    public override void OnExit()
    {
        foreach (var trigger in _triggers)
        {
            trigger.PlayerHit -= OnPlayerHit;
        }
        foreach (var pullPlayer in pullPlayers)
        {
            pullPlayer.OnExit();
        }
    }

    public override void OnUpdate()
    {
        foreach (var pullPlayer in pullPlayers)
        {
            pullPlayer.OnUpdate();
        }
    }

    /// <summary>
    /// Each call adds a new puller, so a player hit twice is driven by two pullers.
    /// </summary>
    void OnPlayerHit(Trigger trigger)
    {
        _snappedPlayers.Add(trigger.playerCtrl);
        var pullPlayer = new SmoothPullPlayer();
        pullPlayer.Fsm = Fsm;
        pullPlayer.State = State;
        pullPlayer.Owner = Owner;
        pullPlayer.player = trigger.lastHitPlayer.gameObject;
        pullPlayer.offset = offset;
        pullPlayer.pullTime = pullTime;
        pullPlayer.forceExit = false;
        pullPlayer.overrideNotPullable = false;
        pullPlayer.onlyIfGrounded=false;
        pullPlayer.OnEnter();
        pullPlayers.Add(pullPlayer);
    }
}
