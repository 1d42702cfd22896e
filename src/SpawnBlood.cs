/*
 * Spawns a blood effect and a hit effect from the pool at hitPoint, and can parent each under its
 * own owner object. The blood instance is rotated 270 degrees about x, while the hit instance
 * keeps the identity rotation.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;
using VariableType = HutongGames.PlayMaker.VariableType;

[ActionCategory("ZalveLor")]
public class SpawnBlood : PlayerStateAction
{
  public enum PrefabType { Blood, Hit }
  
  public FsmGameObject bloodPrefab;
  public FsmOwnerDefault bloodParent;
  public FsmGameObject hitPrefab;
  public FsmOwnerDefault hitParent;
  public FsmVector3 hitPoint;

  private GameObject _bloodOwner;
  private GameObject _hitOwner;

  public FsmFloat hitDestroyDelay = 5f;
  public FsmFloat bloodDestroyDelay = 5f;
  
  public override void Reset()
  {
    bloodPrefab = null;
    bloodParent = null;
    hitPrefab = null;
    hitParent = null;
    hitPoint = null;
    hitDestroyDelay = 5f;
    bloodDestroyDelay = 5f;
  }

  public override void OnEnter()
  {
    // Each owner comes from its FsmOwnerDefault, and a null result leaves that instance
    // unparented.
    _bloodOwner = Fsm.GetOwnerDefaultTarget(bloodParent);
    _hitOwner = Fsm.GetOwnerDefaultTarget(hitParent);
    
    GameObject bloodInstance = PoolManager.instantiate(bloodPrefab.Value, true, "Everything");
    bloodInstance.transform.SetPositionAndRotation(hitPoint.Value, Quaternion.Euler(270, 0, 0));
    // Parenting happens after positioning, and SetParent keeps the world position by default, so
    // the instance stays at hitPoint.
    if (_bloodOwner != null) bloodInstance.transform.SetParent(_bloodOwner.transform);

    GameObject hitInstance = PoolManager.instantiate(hitPrefab.Value, true, "Everything");
    hitInstance.transform.SetPositionAndRotation(hitPoint.Value, Quaternion.identity);
    if (_hitOwner != null) hitInstance.transform.SetParent(_hitOwner.transform);
  }
}
