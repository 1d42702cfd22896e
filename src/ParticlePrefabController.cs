/*
 * Destroys its game object timeToDie seconds after Start, which is two seconds by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticlePrefabController : MonoBehaviour
{
    public float timeToDie = 2.0f;
    void Start()
    {
        Destroy(gameObject, timeToDie);
    }

}
