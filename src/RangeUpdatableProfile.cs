using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Applies the target profile while this object is within minRange of the target point and the
/// start profile farther out; it stops once the object is more than maxDist away.
/// </summary>
public class RangeUpdatableProfile : UpdatableProfile
{
    private Vector3 _target;
    private float _minRange;
    private float _maxDist;

    public void LerpOverDistTo(PostProcessingBehaviour lerpedBehaviour, PostProcessingProfile target, Vector3 targetPosition, float minRange, float maxDist)
    {
        Begin(lerpedBehaviour, target);
        _target = targetPosition;
        _minRange = minRange;
        _maxDist = maxDist;
    }

    private void Update()
    {
        var distance = Vector3.Distance(transform.position, _target);
        if (distance > _maxDist)
        {
            StopLerping();
            return;
        }
        behaviour.profile = distance <= _minRange ? targetProfile : startProfile;
    }
}
