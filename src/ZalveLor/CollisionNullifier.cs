/*
 * Caches its Rigidbody in Start and defines empty collision-enter and collision-stay callbacks, so
 * by itself it changes nothing about collisions.
 */
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Rigidbody))]
    public class CollisionNullifier : MonoBehaviour
    {
        private Rigidbody rigidbody;
    
        // Start is called before the first frame update
        void Start()
        {
            rigidbody = GetComponent<Rigidbody>();
        }

        public void OnCollisionEnter(Collision collision)
        {

        }

        public void OnCollisionStay(Collision collision)
        {

        }
    }
}
