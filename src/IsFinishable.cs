/*
 * Checks whether a target player can be finished. With life at or below finisherDamage, it sets
 * overridingDeathSituation and sends finishableEvent; otherwise it sends aliveEvent. Every path
 * finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class IsFinishable : PlayerStateAction
{
    public FsmOwnerDefault player;
    public FsmEvent finishableEvent;
    public FsmEvent aliveEvent;
    public FsmFloat finisherDamage;

    public override void Reset()
    {
        player = null;
        finishableEvent = null;
        aliveEvent = null;
        finisherDamage = 0f;
    }

    public override void OnEnter()
    {
        var target = Fsm.GetOwnerDefaultTarget(player);
        // This local is the target's controller, not the owner's.
        var playerCtrl = target != null ? target.GetComponent<PlayerController>() : null;

        if (playerCtrl == null)
        {
            Debug.LogError(LogTag + "Target player is null.");
            Finish();
            return;
        }

        // Life 20 against damage 25 is finishable, and equal values count too.
        if (playerCtrl.life <= finisherDamage.Value)
        {
            playerCtrl.overridingDeathSituation = true;
            Fsm.Event(finishableEvent);
        }
        else
        {
            Fsm.Event(aliveEvent);
        }

        Finish();
    }
}
