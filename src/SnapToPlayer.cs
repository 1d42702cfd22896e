/*
 * Pulls this player toward another player's position plus an offset, mirrored on x when that
 * player faces left, either once on entry or every frame. OnEnter caches the target's
 * PlayerController before the first pull.
 */
using System;
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;
using Type = HutongGames.PlayMaker.VariableType;

[ActionCategory("ZalveLor")]
public class SnapToPlayer : PlayerStateAction
{
  [CheckForComponent(typeof(Rigidbody))] public FsmGameObject targetPlayer;
  public FsmVector3 offset;

  public FsmFloat pullTime;
  public FsmBool everyFrame;

  private PlayerController targetPlayerCtrl;
  private SpringJoint joint;
  
  public override void Reset()
  {
    targetPlayer = null;
    offset = null;
    pullTime = 0.05f;
    everyFrame = false;
  }

  public override void OnEnter()
  {
    targetPlayerCtrl = targetPlayer.Value.GetComponent<PlayerController>();

    PullPlayer();
    if (!everyFrame.Value)
      Finish();
  }

  public override void OnUpdate()
  {
    PullPlayer();
  }

  private void PullPlayer()
  {
    // A missing target or a missing controller turns the pull into a no-op, and only the missing
    // controller is logged.
    if (targetPlayer.Value == null) return;
    
    Vector3 offsetVal = offset.Value;
    if (targetPlayerCtrl == null)
    {
      Debug.Log(LogTag + "targetPlayerCtrl is null.");
      return;
    }
    
    if (!targetPlayerCtrl.facingRight) offsetVal.x = -offsetVal.x;

    Vector3 currentPosition = playerCtrl.transform.position;
    Vector3 targetPosition = targetPlayerCtrl.transform.position + offsetVal;
    // With velocity reset to zero on each call, SmoothDamp gives one damped step per frame, using
    // pullTime as the smoothing time.
    Vector3 velocity = Vector3.zero;
    playerCtrl.transform.position = Vector3.SmoothDamp(currentPosition, targetPosition, ref velocity, pullTime.Value);
  }
}
