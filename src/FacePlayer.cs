/*
 * Keeps the player turned toward the target game object's PlayerController each frame; if the
 * lookup on enter throws, the error is logged and facing is left alone.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class FacePlayer : PlayerStateAction
{
    public FsmGameObject target;

    PlayerController _targetPlayer;

    public override void Reset()
    {
        target = null;
    }

    public override void OnEnter()
    {
        try
        {
            _targetPlayer = target.Value.GetComponent<PlayerController>();
        }
        catch (NullReferenceException)
        {
            Debug.LogFormat("{0}{1} - target may be null", LogTag, Fsm.ActiveStateName);
        }
        catch (MissingReferenceException)
        {
            Debug.LogFormat("{0}{1} - target may was not null but now it is", LogTag, Fsm.ActiveStateName);
        }
    }

    public override void OnUpdate()
    {
        if (_targetPlayer != null)
        {
            // This holds the x difference: target at x 4 and player at x 1 gives 3, so the player
            // faces right; equal x faces left.
            float heightDiff = _targetPlayer.transform.position.x - playerCtrl.transform.position.x;

            playerCtrl.facingRight = (heightDiff > 0);
        }
    }
}
