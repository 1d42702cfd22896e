/*
 * Trigger sensor that sets colliding while a collider is inside whose tag is in targetTags and
 * whose layer name is in targetLayers. Any exit or abort clears the flag, even for an unrelated
 * collider. OnTriggerStay sets it again on the next physics step if a match is still inside.
 */
using System.Linq;
using UnityEngine;

public class LayerTagTriggerSensor : MonoBehaviour, ISenseDestroyable
{
    public string[] targetLayers;

    public string[] targetTags;

    public bool colliding;

    public float rayLength = 3f;

    private void OnTriggerStay(Collider other)
    {
        CheckCollision(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        CheckCollision(other);
    }

    private void OnTriggerExit(Collider other)
    {
        HandleExit();
    }

    private void HandleExit()
    {
        colliding = false;
    }

    private void CheckCollision(Collider other)
    {
        bool validTag = targetTags.Contains(other.tag);
        bool validLayer = targetLayers.Contains(LayerMask.LayerToName(other.gameObject.layer));

        // A collider that does not match never clears the flag; only exits and aborts do.
        if (validTag && validLayer)
        {
            colliding = true;
        }
    }

    public void OnCollisionAborted(Collider other)
    {
        HandleExit();
    }

    public void OnTriggerAborted(Collider other)
    {
        HandleExit();
    }
}
