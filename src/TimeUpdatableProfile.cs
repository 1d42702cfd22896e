using System.Collections;
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Reaches the target profile after the given seconds of real time, so slow motion does not
/// stretch the move.
/// </summary>
public class TimeUpdatableProfile : UpdatableProfile
{
    public void LerpOverTimeTo(PostProcessingBehaviour lerpedBehaviour, PostProcessingProfile target, float seconds)
    {
        Begin(lerpedBehaviour, target);
        StartCoroutine(LerpOverTime(seconds));
    }

    private IEnumerator LerpOverTime(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        EndLerping();
    }
}
