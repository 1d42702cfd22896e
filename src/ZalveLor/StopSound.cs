using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
  /// <summary>
  /// Stops the AudioSourceController on the given object through the audio manager, optionally
  /// destroying it.
  /// </summary>
  public class StopSound : FsmStateAction
  {
    public FsmGameObject soundVariable;
    public FsmBool useUnityDestroy;

    public override void OnEnter()
    {
      
      // An empty variable or a missing component logs an error and finishes; on success the action
      // stops the source and finishes too.
      if (soundVariable.Value == null) 
      {
        Debug.LogError("Chosen variable is empty.");
        Finish();
        return;
      }

      AudioSourceController source = soundVariable.Value.GetComponent<AudioSourceController>();

      if (source == null)
      {
        Debug.LogError("Chosen AudioSourceController cannot be destroyed because it is null.");
        Finish();
        return;  
      }
      
      AudioManager.Instance.Stop(source, useUnityDestroy.Value);
      Finish();
    }
  }
}
