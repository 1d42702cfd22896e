/*
 * Spawns a pooled meat chunk, plus optional impact particles, at this object's position when it
 * touches an object that passes the layer condition, then returns itself to the pool. Trigger and
 * collision contacts both go through the same check. The position recorded at Start is used only
 * to draw a gizmo.
 */
using ZalveLor.Conditions;
using UnityEngine;

public class MeatChunk2DController : MonoBehaviour
{
    public LayerCondition condition;
    public GameObject meatChunk;
    public GameObject impactParticles;

    private Vector3 _spawnPosition;

    private void Start()
    {
        // Captured once, so the gizmo stays at the starting point even after the object moves.
        _spawnPosition = transform.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        CheckImpact(other.gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        CheckImpact(collision.gameObject);
    }

    private void CheckImpact(GameObject other)
    {
        if (!enabled) return;
        // The first argument is passed as null; only the touched object is checked.
        if (!condition.Check(null, other)) return;
        if (meatChunk == null) return;
        
        var chunk = PoolManager.instantiate(meatChunk, true, "Everything");
        chunk.transform.position = transform.position;
        chunk.transform.rotation = Quaternion.identity;

        // Impact particles are optional; the piece goes back to the pool either way.
        if (impactParticles != null)
        {
        var particles = PoolManager.instantiate(impactParticles, true, "Everything");
        particles.transform.position = transform.position;
        particles.transform.rotation = Quaternion.identity;
        }

        // Released last, so the spawned objects have already read this object's current position.
        PoolManager.release(gameObject, "Everything");
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_spawnPosition, new Vector3(0.2f, 0.2f, 0.2f));
    }
}
