/*
 * Trigger sensor that sets colliding and stores the object when any collider with BarrelProperties
 * enters. Any exit, or either ISenseDestroyable callback, clears colliding.
 */
using UnityEngine;

public class BelowBarrelSensor : MonoBehaviour, ISenseDestroyable
{
    public bool colliding;
    public GameObject barrel;

    private void OnTriggerEnter(Collider other)
    {
        if (IsBarrel(other))
        {
            colliding = true;
            barrel = other.gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        HandleExit(other);
    }

    /// <summary>
    /// Exit and both abort callbacks share this method. It resets only colliding, so barrel keeps
    /// pointing at the last object.
    /// </summary>
    private void HandleExit(Collider other)
    {
        colliding = false;
        other = null;
    }

    private bool IsBarrel(Collider c)
    {
        // Only the presence of a BarrelProperties component is checked; tags and orientation play
        // no part.
        BarrelProperties bp = c.GetComponent<BarrelProperties>();
        if (bp != null)
        {
            return true;
        }

        return false;
    }

    public void OnCollisionAborted(Collider other)
    {
        HandleExit(other);
    }

    public void OnTriggerAborted(Collider other)
    {
        HandleExit(other);
    }
}
