/*
 * Each physics step casts a ray from the object's position plus originOffset, along the facing
 * direction read from its PlayerController. It sets colliding when any hit has both a tag in
 * targetTags and a layer whose name is in targetLayers.
 */
using System.Linq;
using UnityEngine;

public class GeneralRaySensor : MonoBehaviour
{
    PlayerController m_Pc;

    public float rayLength = 3f;

    public bool debug = true;

    public string[] targetLayers;

    public string[] targetTags;

    public bool colliding;

    public Vector3 originOffset;

    void Start()
    {
        m_Pc = GetComponent<PlayerController>();
        if (m_Pc == null)
        {
            Debug.LogWarning("No PlayerController for Raycast");
            return;
        }
    }

    void FixedUpdate()
    {
        RaycastAll();
    }

    Vector3 GetForwardVector()
    {
        return m_Pc.facingRight ? transform.right : -transform.right;

    }

    void RaycastAll()
    {
        // originOffset is added in world space and does not rotate with the object.
        RaycastHit[] hits = Physics.RaycastAll(transform.position + originOffset, GetForwardVector(), rayLength);

        bool col = false;
        foreach (RaycastHit hit in hits)
        {
            // Both lists must match on the same hit, so an empty array for either one leaves
            // colliding false. Layers are matched by name, so renaming a layer stops it matching.
            if (targetTags.Contains(hit.collider.tag) && targetLayers.Contains(LayerMask.LayerToName(hit.collider.gameObject.layer)))
            {
                col = true;
                // The first match ends the scan, because only a yes/no result is needed.
                break;
            }
        }

        colliding = col;

        if (debug)
        {
            // The debug ray is scaled by rayLength, so it shows the real cast distance.
            Debug.DrawRay(transform.position + originOffset, GetForwardVector() * rayLength);
        }
    }
}
