/*
 * Draws the assigned NavMeshPath as editor gizmos: a sphere on each corner and a line between each
 * pair of consecutive corners.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshPathDrawer : MonoBehaviour {

    public NavMeshPath path { get; set; }
    public float cornerRadius = 0.5f;
    public Color cornerColor = Color.red;
    public Color lineColor = Color.blue;

	private void OnDrawGizmos()
	{
		if(path == null || path.status == NavMeshPathStatus.PathInvalid || path.corners.Length < 1)
        {
            return;
        }

        for(int i = 0; i < path.corners.Length; i++)
        {
            Gizmos.color = cornerColor;
            Gizmos.DrawSphere(path.corners[i], cornerRadius);
        }

        // Stops one short so corner i joins i + 1; three corners give two lines.
        for (int i = 0; i < path.corners.Length - 1; i++)
        {
            Gizmos.color = lineColor;
            Gizmos.DrawLine(path.corners[i], path.corners[i + 1]);
        }
    }
}
