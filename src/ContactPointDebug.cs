/*
 * Keeps the contact points reported since Time.time last changed and draws them as red spheres
 * while the object is selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContactPointDebug : MonoBehaviour
{
    private List<ContactPoint> lastPoints = new List<ContactPoint>();

    public float debugSphereRadius = 0.05f;
    public Mesh showOnly;

    private float lastTime;

    void OnCollisionStay(Collision info)
    {
        // Points from several colliders reported at the same time accumulate; a new time clears
        // the list first.
        if (Time.time != lastTime)
        {
            lastTime = Time.time;
            lastPoints.Clear();
        }

        lastPoints.AddRange(info.contacts);        
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        foreach (var cp in lastPoints)
        {
            // Contacts on other collider types are always drawn; only MeshColliders whose mesh
            // differs from showOnly are skipped.
            if (showOnly != null && cp.thisCollider is MeshCollider)
            {
                var mc = cp.thisCollider as MeshCollider;
                
                if (mc.sharedMesh != showOnly)
                {
                    continue;
                }
            }

            Gizmos.DrawSphere(cp.point, debugSphereRadius);
        }
    }
}
