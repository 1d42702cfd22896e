/*
 * Draws editor gizmos for this object's NavMeshAgent: a red sphere at the corner it is steering
 * toward and a blue sphere at its destination.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavAgentDebug : MonoBehaviour
{
    public Transform target;
    NavMeshAgent navMeshAgent;
    private void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
    }

    void OnDestroy()
    {
    }

    void Update()
    {
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(navMeshAgent.steeringTarget, 0.5f);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(navMeshAgent.destination, 0.5f);

    }
}
