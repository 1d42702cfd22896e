/*
 * Raises PlayMaker events for the AI when the player it currently targets is about to be hit or
 * has just been hit. OnEnter hooks the target's BeforeHit and AfterHit events and also
 * TargetChanged, so the hooks move from the old target to the new one while the state is active;
 * OnExit undoes both. beforeHitEvent fires only when the incoming trigger's collider bounds
 * overlap the bounds of one of this AI player's HitColliders.
 */
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

[ActionCategory("ZalveLor/AI")]
public class AICheckAboutToHit : AIPlayerStateAction
{
    public FsmEvent beforeHitEvent;
    public FsmEvent afterHitEvent;

    /// <summary>
    /// Read fresh on each access, so OnExit unsubscribes from whichever target is current then,
    /// which OnTargetChanged keeps in step with the subscriptions.
    /// </summary>
    TargetLock targetLock => aiTargetCtrl.currTarget;

    public override void Reset()
    {
        beforeHitEvent = null;
        afterHitEvent = null;
    }

    public override void OnEnter()
    {
        if (targetLock)
        {
            targetLock.targetPlayer.BeforeHit += OnBeforeHit;
            targetLock.targetPlayer.AfterHit += OnAfterHit;
        }

        aiTargetCtrl.TargetChanged += OnTargetChanged;
    }

    public override void OnExit()
    {
        if (targetLock)
        {
            targetLock.targetPlayer.BeforeHit -= OnBeforeHit;
            targetLock.targetPlayer.AfterHit -= OnAfterHit;
        }

        aiTargetCtrl.TargetChanged -= OnTargetChanged;
    }

    private void OnTargetChanged(object sender, AITargetEventArgs e)
    {
        if (e.prevLock != null)
        {
            e.prevLock.targetPlayer.BeforeHit -= OnBeforeHit;
            e.prevLock.targetPlayer.AfterHit -= OnAfterHit;
        }

        if (e.nextLock != null)
        {
            e.nextLock.targetPlayer.BeforeHit += OnBeforeHit;
            e.nextLock.targetPlayer.AfterHit += OnAfterHit;
        }
    }

    private void OnBeforeHit(object sender, HitEventArgs e)
    {
        // Has player tried to throw a blocking move?
        if (WouldHit(e.trigger))
        {
            Fsm.Event(beforeHitEvent);
        }
    }

    private void OnAfterHit(object sender, HitEventArgs e)
    {
        Fsm.Event(afterHitEvent);
    }

    /// <summary>
    /// Compares axis-aligned bounds only, so overlapping boxes count as a hit even if the collider
    /// shapes themselves do not touch.
    /// </summary>
    private bool WouldHit(Trigger trigger)
    {
        var boundsTrigger = trigger.GetComponent<Collider>().bounds;
        var hitColliders = playerCtrl.GetComponentsInChildren<HitCollider>();
        var rhinoHits = hitColliders.Select(hl => hl.GetComponent<Collider>().bounds)
            .Any(b => b.Intersects(boundsTrigger));
        return rhinoHits;
    }
}
