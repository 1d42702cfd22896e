/*
 * Puts another player object at the position of this player's hand bone follower, either once or
 * on every frame. OnEnter finds the target's controller and the single child BoneFollower whose
 * name contains "Hands", then pulls. OnExit zeroes the target's local rotation when the target has
 * a controller.
 */
using System;
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;
using Type = HutongGames.PlayMaker.VariableType;

[ActionCategory("ZalveLor")]
public class SnapToFeet : PlayerStateAction
{
  [CheckForComponent(typeof(Rigidbody))] public FsmGameObject targetPlayer;
  public FsmBool everyFrame;

  private PlayerController targetPlayerCtrl;
  private BoneFollower boneFollower;
  
  public override void Reset()
  {
    targetPlayer = null;
    everyFrame = false;
  }

  public override void OnEnter()
  {
    targetPlayerCtrl = targetPlayer.Value != null ? targetPlayer.Value.GetComponent<PlayerController>() : null;
    // Single throws unless exactly one child follower's name contains "Hands", and the match is
    // case-sensitive.
    boneFollower = playerCtrl.GetComponentsInChildren<BoneFollower>().Single(bf => bf.name.Contains("Hands"));

    pullPlayer();
    if (!everyFrame.Value)
     Finish();
  }

  public override void OnUpdate()
  {
    pullPlayer();
  }

  public override void OnExit()
  {
    if (targetPlayerCtrl == null)
    {
      Finish();
      return;
    }
    
    
    targetPlayerCtrl.transform.localRotation = Quaternion.identity;
  }

  private void pullPlayer()
  {
    // An unset target makes the pull do nothing rather than fail.
    if (targetPlayer.Value == null) return;
    
    Collider collider = playerCtrl.GetComponent<Collider>();

    Vector3 playerCenter = collider.bounds.center;
    Vector3 difference = (boneFollower.transform.position - playerCenter);
    Vector3 direction = difference.normalized;
    float angle = Vector3.Angle(Vector3.up, direction);
    
    float signedAngle = angle;

    if (direction.x < 0)
    {
      angle = -angle;
    }
    
    // Only the bone position is used, and the target is placed there directly with no smoothing.
    targetPlayerCtrl.transform.position = boneFollower.transform.position;
  }
}
