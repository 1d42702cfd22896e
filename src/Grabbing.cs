/*
 * Holds another player in a grab for as long as the state lasts. Entering adds a GrabTarget
 * component to the target and points it back at this player, marks the player's Front target lock
 * unavailable, and listens for the target's death; exiting undoes all three. If the target dies
 * meanwhile, targetDeathEvent is sent. An empty target variable finishes the action at once, and
 * null or missing-reference failures during entry are logged and also finish it.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// This Action manages the player grabbing process.
/// </summary>
[ActionCategory("ZalveLor")]
public class Grabbing : PlayerStateAction
{

    [CheckForComponent(typeof(PlayerController))]
    public FsmGameObject targetPlayer;

    public FsmEvent targetDeathEvent;

    private PlayerController targetPlayerCtrl;

    private GrabTarget grabTarget;

    private ZalveLor.TargetLock frontTargetLock;

    public override void OnEnter()
    {
        try
        {
            Grab();
            // Grab leaves grabTarget null when the target variable is empty, so the death handler
            // is only attached when a component was added.
            if (grabTarget != null)
            {
                targetPlayerCtrl.Death += onTargetDeath;
            }
        }
        catch (MissingReferenceException e)
        {
            Debug.LogFormat(
                LogTag +
                "Missing reference exception, probably grabbed object disappeared while being grabbed: {0}",
                e.StackTrace
            );
            Finish();
        }
        catch (NullReferenceException e)
        {
            Debug.LogFormat(
                LogTag +
                "Null reference exception, grabbed object was null: {0}",
                e.StackTrace
            );
            Finish();
        }
    }

    public override void OnExit()
    {
        if (grabTarget != null)
        {
            UnityEngine.Object.Destroy(grabTarget);
            grabTarget = null;
            // Unsubscribing pairs with the subscription made in OnEnter.
            targetPlayerCtrl.Death -= onTargetDeath;
        }
        if (frontTargetLock != null)
        {
            frontTargetLock.available = true;
        }
    }

    private void Grab()
    {
        var targetObj = targetPlayer.Value;

        if (targetObj == null)
        {
            Finish();
            return;
        }

        targetPlayerCtrl = targetObj.GetComponent<PlayerController>();

        // Add GrabTarget script to target player
        grabTarget = targetPlayerCtrl.gameObject.AddComponent<GrabTarget>();
        grabTarget.grabber = playerCtrl;

        // Set target not available for later grabs
        frontTargetLock = playerCtrl.GetComponentsInChildren<ZalveLor.TargetLock>()
            .SingleOrDefault(l => l.position == ZalveLor.TargetLock.Position.Front);
        if (frontTargetLock != null)
        {
            frontTargetLock.available = false;
        }
    }

    private void onTargetDeath(PlayerController obj)
    {
        Fsm.Event(targetDeathEvent);
    }
}
