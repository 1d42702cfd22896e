using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class DebugNavMeshPath : MonoBehaviour
{
    private NavMeshAgent navMeshAgent;

    // Use this for initialization
    void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
    }

    // Be sure to turn on Gizmos in the Scene window to see 
    // the debug visualization. 
    void OnDrawGizmos()
    {
        // The line and spheres are drawing the next and last position 
        // we should head towards. 
        if (navMeshAgent == null)
        {
            return;
        }
        var path = navMeshAgent.path;
        // With no corners, a pending path or an invalid one there is nothing to draw, and drawing
        // would read stale data.
        if (path == null || navMeshAgent.pathPending || path.status == NavMeshPathStatus.PathInvalid || path.corners.Length < 1)
        {
            // The path has not been calculated or somehow something failed. 
            return;
        }

        for (int i = 0; i < path.corners.Length; i++)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(path.corners[i], 0.5f);
        }

        // Draw a line through each point in the path. 
        for (int i = 0; i < path.corners.Length - 1; i++)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(path.corners[i], path.corners[i + 1]);
        }
    }
}
