/*
 * Spawns a named visual effect from the pool after an optional delay and places it at a target
 * object with a position offset and scale. OnEnter looks up the VisualFXManager and the effect,
 * logs an error and finishes if no effect has that name, and starts the SpawnWithDelay coroutine.
 * The coroutine stores the instance and can parent it. When the owner faces left, it mirrors the
 * offset on x, and it can also mirror the scale and yaw.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
  public class SpawnVisualEffect : FsmStateAction
  {
    public FsmString fxName;
    public FsmOwnerDefault spawnTarget;
    public FsmBool parent;
    public FsmBool keepFacing;
    public FsmBool flipRotation;
    public FsmVector3 position;
    public FsmVector3 scale;
    public FsmFloat delay;

    public FsmBool destroyOnExit;

    [UIHint(UIHint.Variable)]
    public FsmGameObject instantiated;

    private GameObject _instantiated;
    private Coroutine _spawner;
    private GameObject _fx;
    private VisualFXManager _fxm;
    private GameObject _target;
    
    public override void Reset()
    {
      scale = Vector3.one;
    }

    public override void OnEnter()
    {
      _fxm = UnityEngine.Object.FindObjectOfType<VisualFXManager>();
      _fx = _fxm.GetFX(fxName.Value);
      _target = Fsm.GetOwnerDefaultTarget(spawnTarget);

      if (_fx == null)
      {
        Debug.LogError("No VFX named "+fxName.Value);
        Finish();
        return;
      }

      _spawner = StartCoroutine(SpawnWithDelay());
    }

    private IEnumerator SpawnWithDelay()
    {
      // A delay of zero or less spawns on the coroutine's first step without waiting.
      if (delay.Value > 0)
      {
        yield return new WaitForSeconds(delay.Value);
      }
      
      _instantiated = PoolManager.instantiate(_fx, true, "Everything");

      if (instantiated != null)
      {
        instantiated.Value = _instantiated;
      }
      
      var targetTemp = _target;
      // With no target, the instance keeps the position it was spawned at, and the offset below is
      // added to that.
      if (_target != null)
      {
        _instantiated.transform.position = targetTemp.transform.position;
        if (parent.Value)
        { 
          _instantiated.transform.parent = targetTemp.transform;
        }
      }
      
      Vector3 offset = position.Value;
      // Facing right means a positive x scale, as PlayerController.facingRight reads it.
      bool facingRight = Owner.transform.localScale.x > 0;
      if (!facingRight) offset.x = -offset.x;

      var scaleVal = scale.Value;
      // Scale and yaw are flipped only when the effect is not parented and keepFacing is set.
      if (!parent.Value && keepFacing.Value)
      {
        if (!facingRight)
        {
          scaleVal.x = -scaleVal.x;
          if (flipRotation.Value)
          {
            Vector3 currentRotation = _instantiated.transform.localEulerAngles;
            // Adds 180 degrees of yaw to the local Euler angles and then applies the result as a
            // world rotation.
            currentRotation.y += 180f;
            _instantiated.transform.rotation = Quaternion.Euler(currentRotation);
          }
        }
      }

      _instantiated.transform.position += offset;
      // The scale is set as local scale, so for a parented effect it combines with the parent's
      // scale.
      _instantiated.transform.localScale = scaleVal;
      
      _spawner = null;
    }
  } 
}
