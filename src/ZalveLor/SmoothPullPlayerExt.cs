/*
 * Moves one object toward another object's position plus an offset. It either interpolates
 * linearly from the start position over pullTime or takes a damped step each frame. OnEnter
 * resolves both objects, finishes the action if either is missing, and records the start position
 * and game time. Both OnEnter and OnUpdate then call PullPlayer. Reaching the goal can stop
 * further pulling, finish the action, or both.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Assertions;

namespace ZalveLor
{
  public class SmoothPullPlayerExt : PlayerStateAction
  {
    public FsmOwnerDefault who;
    public FsmOwnerDefault towardsWhom;
    public FsmFloat pullTime;

    public FsmVector3 offset;
    public FsmBool forceExit;
    public FsmBool stopPullingAfter;

    public FsmBool useLerp;

    public FsmBool useWhomOffset;
    public FsmBool reverseFacing;
    
    private GameObject _who;
    private GameObject _towardsWhom;
    private PlayerController _whoCtrl;
    private PlayerController _towardsWhomCtrl;
    private Vector3 _startPosition;
    private float _startTime;
    /// <summary>
    /// Cleared once the goal is reached while stopPullingAfter is set, and set again in OnEnter so
    /// a re-entered state pulls again.
    /// </summary>
    private bool _canPull = true;

    public override void Reset()
    {
      pullTime = 0.05f;
    }

    public override void OnEnter()
    {
      _canPull = true;
      _who = Fsm.GetOwnerDefaultTarget(who);
      _towardsWhom = Fsm.GetOwnerDefaultTarget(towardsWhom);

      if (_who == null)
      {
        Debug.Log(LogTag + "who is null");
        Finish();
        return;
      }

      if (_towardsWhom == null)
      {
        Debug.Log(LogTag + "towardsWhom is null");
        Finish();
        return;
      }

      _whoCtrl = _who.GetComponent<PlayerController>();
      _towardsWhomCtrl = _towardsWhom.GetComponent<PlayerController>();

      _startPosition = _who.transform.position;
      _startTime = Utilities.GetCurrentGameTime();

      this.PullPlayer();
    }

    public override void OnUpdate()
    {
      this.PullPlayer();
    }

    private void PullPlayer()
    {
      if (!_canPull) return;

      Vector3 offsetVal = offset.Value;
      // The offset is mirrored according to this action's own player controller, not the facing of
      // who or towardsWhom.
      if (!playerCtrl.facingRight) offsetVal.x = -offsetVal.x;

      Vector3 currentPosition = _whoCtrl.transform.position;
      // The goal is recomputed every frame, so both modes follow a towardsWhom object that is
      // moving.
      Vector3 targetPosition = _towardsWhomCtrl.transform.position + offsetVal;
      
      float elapsed = Utilities.GetElapsedTimeSince(_startTime);
      // The ratio can grow past 1, but Lerp clamps it. For example, with pullTime 0.5, after 0.25
      // seconds the object is halfway from its start to the current goal.
      float ratio = elapsed / pullTime.Value;
      Vector3 velocity = Vector3.zero;
      _whoCtrl.transform.position = (useLerp.Value) ?
        Vector3.Lerp(_startPosition, targetPosition, ratio) :
        Vector3.SmoothDamp(currentPosition, targetPosition, ref velocity, pullTime.Value);

      // Approx3 compares the positions approximately, so the stop and finish checks fire on near
      // arrival, not only on an exact match.
      if (stopPullingAfter != null && stopPullingAfter.Value && ProBuilder2.Common.pb_Math.Approx3(_who.transform.position, targetPosition))
      {
        _canPull = false;
      }

      if (forceExit != null && forceExit.Value && ProBuilder2.Common.pb_Math.Approx3(_who.transform.position, targetPosition))
      {
        Finish();
      }
    }
  } 
}
