/*
 * Moves a target object toward an offset, mirrored on x when the player faces left, spread over
 * pullTime seconds. OnEnter resets the clock and a linear 0-to-1 curve, and each OnUpdate applies
 * only the change in progress since the previous frame.
 */
using System;
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;
using Type = HutongGames.PlayMaker.VariableType;

[ActionCategory("ZalveLor")]
public class SmoothPullTowardOffset : PlayerStateAction
{
  public FsmOwnerDefault target;
  public FsmVector3 offset;
  public FsmFloat pullTime;

  private float time;
  private AnimationCurve smoothCurve;
  private Vector3 targetOffset;
  private Vector3 lastOffset;
  private GameObject _target;
  
  public override void Reset()
  {
    offset = null;
    pullTime = 0.05f;
  }

  public override void OnEnter()
  {
    _target = Fsm.GetOwnerDefaultTarget(target);
    
    targetOffset = offset.Value;
    if (!playerCtrl.facingRight) targetOffset.x = -targetOffset.x;
    time = 0;
    smoothCurve = AnimationCurve.Linear(0, 0, 1, 1);
    lastOffset = Vector3.zero;
  }

  public override void OnUpdate()
  {
    float Progress = smoothCurve.Evaluate(time);
    Vector3 withProgress = targetOffset * Progress;
    // Adds only the change in progress, so any other motion of the target is kept. For example,
    // offset (2,0,0) reaching progress 0.5 and then 1 moves the target by 1 unit each time.
    _target.transform.position += (withProgress - lastOffset);
    lastOffset = withProgress;
    time = Mathf.Clamp(time + Time.deltaTime / pullTime.Value, 0, 1);
  }
}
