using UnityEngine;

/// <summary>
/// A sensor that DestroyableController tells when a collider it was touching is destroyed or
/// disabled, since Unity sends no exit message then.
/// </summary>
public interface ISenseDestroyable
{
    void OnCollisionAborted(Collider other);

    void OnTriggerAborted(Collider other);
}
