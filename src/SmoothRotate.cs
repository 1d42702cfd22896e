/*
 * Turns a target object toward a fixed Euler rotation at a capped angular speed, negating the yaw
 * when the player faces left. OnEnter builds the goal rotation once, and each OnUpdate steps
 * toward it by at most rotateRate degrees per second.
 */
using System;
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;
using Type = HutongGames.PlayMaker.VariableType;

[ActionCategory("ZalveLor")]
public class SmoothRotate : PlayerStateAction
{
  public FsmGameObject target;
  public FsmVector3 targetRotation;
  public FsmFloat rotateRate;

  private Quaternion _targetRotation;

  public override void Reset()
  {
    target = null;
    targetRotation = null;
    _targetRotation = Quaternion.identity;
    rotateRate = 10f;
  }

  public override void OnEnter()
  {
    float targetYRotation = (playerCtrl.facingRight) ?
      targetRotation.Value.y :
      -targetRotation.Value.y;
  
    _targetRotation = Quaternion.Euler(targetRotation.Value.x, targetYRotation, targetRotation.Value.z);
  }

  public override void OnUpdate()
  {
    // RotateTowards never overshoots, so once the goal is reached the rotation stays there.
    target.Value.transform.rotation = Quaternion.RotateTowards(target.Value.transform.rotation, _targetRotation, rotateRate.Value * Time.deltaTime);
  }
}
