/*
 * Base for pickups that need a Rigidbody and a PlayerSensor. Spawn starts a timer, and after
 * timeBeforePickable seconds the item becomes pickable and any component on it that defines
 * OnLootSpawned receives that message.
 */
using System.Collections;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Rigidbody), typeof(PlayerSensor))]
    public class LootItemCtrl : BaseBehaviour
    {
        public bool pickable;
        public bool invisible;

        public float spawnVelocityMultiplier = 0.5f;
        public float timeBeforePickable = 1.0f;
        
        Rigidbody _rigidbody;
        
        /// <summary>
        /// Editor default, so items placed by hand can be picked up at once without calling Spawn.
        /// </summary>
        void Reset()
        {
            pickable = true;
        }
        void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
        }
        
        public void Spawn()
        {
            StartCoroutine(SetPickable(timeBeforePickable));
        }
        
        IEnumerator SetPickable(float delay)
        {
            yield return new WaitForSeconds(delay);
            pickable = true;
            // DontRequireReceiver lets items without an OnLootSpawned handler skip it without an
            // error.
            SendMessage("OnLootSpawned", SendMessageOptions.DontRequireReceiver);
        }
        
    }
}
