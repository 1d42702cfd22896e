/*
 * Thrown projectile that, once ready is set, moves along its local right axis at defaultSpeed
 * every physics step and destroys itself five seconds after it first moved. When its PlayerSensor
 * finds a player other than Owner, it applies reactionData to that player and is destroyed.
 */
using System;
using System.Collections;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Rigidbody), typeof(PlayerSensor))]
    public class ShurikenCtrl : EntityCtrl
    {
        public float defaultSpeed;
        public ReactionData reactionData;

        public bool ready;

        public GameObject Owner { get; set; }

        private PlayerSensor _ps;
        private bool _moveStarted;

        [Serializable]
        public class ShurikenData
        {
            public float spawnDegrees;
        }

        private void OnEnable()
        {
            _ps = GetComponent<PlayerSensor>();
            _ps.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
        }

        private void FixedUpdate()
        {
            Move();
        }

        private void Move()
        {
            // Until ready is true the shuriken stays in place and the five-second timer has not
            // started.
            if (!ready) return;
            if (!_moveStarted)
            {
                _moveStarted = true;
                StartCoroutine(DestroyAfterDelay());
            }
            
            // Position is moved directly, not through the Rigidbody; speed 10 with a 0.02 s step
            // advances 0.2 units per step.
            transform.position += Time.fixedDeltaTime * defaultSpeed * transform.right;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // The thrower is skipped, so its own shuriken never hits it.
            if (e.player.gameObject == Owner)
            {
                return;
            }
            
            e.player.TriggerReaction(reactionData, gameObject);
            Destroy(gameObject);
        }

        private IEnumerator DestroyAfterDelay()
        {
            yield return new WaitForSeconds(5f);
            Destroy(gameObject);
        }
    }
}
