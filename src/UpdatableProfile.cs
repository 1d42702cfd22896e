using System;
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Added to a camera to move its PostProcessingBehaviour from the current profile to a target
/// one. It removes itself when the move ends, raising LerpingEnded, or when it is stopped.
/// </summary>
public abstract class UpdatableProfile : MonoBehaviour
{
    public event EventHandler<LerpingEndedEventArgs> LerpingEnded;

    protected PostProcessingBehaviour behaviour;
    protected PostProcessingProfile startProfile;
    protected PostProcessingProfile targetProfile;

    protected void Begin(PostProcessingBehaviour lerpedBehaviour, PostProcessingProfile target)
    {
        behaviour = lerpedBehaviour;
        startProfile = lerpedBehaviour.profile;
        targetProfile = target;
    }

    protected void EndLerping()
    {
        behaviour.profile = targetProfile;
        if (LerpingEnded != null)
        {
            LerpingEnded(this, new LerpingEndedEventArgs());
        }
        StopLerping();
    }

    public void StopLerping()
    {
        StopAllCoroutines();
        Destroy(this);
    }
}
