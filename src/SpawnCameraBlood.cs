/*
 * Asks CameraBloodSpawner for a camera blood effect at the chosen intensity, which is low by
 * default, when the state is entered.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class SpawnCameraBlood : FsmStateAction
{
  public CameraBloodSpawner.BloodIntensity intensity;
  
  private GameObject _instance;
  
  public override void Reset()
  {
    intensity = CameraBloodSpawner.BloodIntensity.low;
  }

  public override void OnEnter()
  {
    _instance = CameraBloodSpawner.spawnBlood(intensity);
  }
}
