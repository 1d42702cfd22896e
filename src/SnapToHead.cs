/*
 * Pulls this player sideways toward another player's head bone plus an offset, keeping its own
 * height. OnEnter finds the target's single child BoneFollower whose lowercased name contains
 * "head" and pulls at once, even when a delay is set. After that, OnUpdate waits out delay seconds
 * before pulling each frame.
 */
using System;
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;
using Type = HutongGames.PlayMaker.VariableType;

[ActionCategory("ZalveLor")]
public class SnapToHead : PlayerStateAction
{
  [CheckForComponent(typeof(Rigidbody))] public FsmGameObject targetPlayer;
  public FsmVector3 offset;

  public FsmFloat delay;
  public FsmFloat pullTime;
  public FsmBool everyFrame;

  private PlayerController targetPlayerCtrl;
  private SpringJoint joint;
  private float time;
  private BoneFollower boneFollower;
  
  public override void Reset()
  {
    targetPlayer = null;
    offset = null;
    delay = 0f;
    pullTime = 0.05f;
    everyFrame = false;
  }

  public override void OnEnter()
  {
    time = 0f;
    targetPlayerCtrl = targetPlayer.Value.GetComponent<PlayerController>();
    boneFollower = targetPlayerCtrl.GetComponentsInChildren<BoneFollower>().Single(bf => bf.name.ToLower().Contains("head"));

    pullPlayer();
    if (!everyFrame.Value)
      Finish();
  }

  public override void OnUpdate()
  {
    if (time < delay.Value)
    {
      time += Time.deltaTime;
      return;
    }
    
    pullPlayer();
  }

  private void pullPlayer()
  {
    if (targetPlayer.Value == null) return;
    
    Vector3 offsetVal = offset.Value;
    // The x offset is mirrored whenever OnTheRight returns true for the owner and target
    // transforms.
    if (Utilities.Object.OnTheRight(Owner.transform, targetPlayer.Value.transform))
    {
      offsetVal.x *= -1;
    }

    Vector3 currentPosition = playerCtrl.transform.position;
    Vector3 targetPosition = boneFollower.transform.position + offsetVal;
    // Copying the current y keeps this player's height, so only x and z move toward the goal.
    targetPosition.y = currentPosition.y;
    // Velocity starts at zero on each call, so SmoothDamp takes one fresh damped step per frame
    // instead of keeping a spring going.
    Vector3 velocity = Vector3.zero;
    playerCtrl.transform.position = Vector3.SmoothDamp(currentPosition, targetPosition, ref velocity, pullTime.Value);
  }
}
