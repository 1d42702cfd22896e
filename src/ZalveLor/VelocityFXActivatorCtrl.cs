/*
 * Plays and stops a target's particle systems based on the parent rigidbody's horizontal velocity,
 * checked each physics step. Particles start when the change in x velocity since the last step is
 * below maxThreshold. They stop when the x speed drops below minThreshold. The _played and
 * _stopped flags make each switch happen once until the other one occurs.
 */
using UnityEngine;

namespace ZalveLor
{
    public class VelocityFXActivatorCtrl : MonoBehaviour
    {
        public GameObject target;
        public float minThreshold;
        public float maxThreshold;
        
        private Rigidbody _rb;
        private float _time;
        private float _lastVelocity;
        private float _currVelocity;
        private ParticleSystem[] _particleSystems;
        private bool _played;
        private bool _stopped;
        
        // Start is called before the first frame update
        private void Start()
        {
            _rb = GetComponentInParent<Rigidbody>();
            _particleSystems = target.GetComponentsInChildren<ParticleSystem>();
            // Seeds the previous velocity so the first delta is measured from the starting value.
            _lastVelocity = _rb.velocity.x;
        }

        private void FixedUpdate()
        {
            CheckDrasticChange();
            CheckBelowThreshold();
        }
        
        private void CheckDrasticChange()
        {
            _currVelocity = _rb.velocity.x;
            
            var delta = _currVelocity - _lastVelocity;
            _lastVelocity = _currVelocity;
            
            // Plays when the change between steps is small. For example, with maxThreshold 0.5, a
            // change from 3.0 to 3.2 (delta 0.2) qualifies.
            if (Mathf.Abs(delta) < maxThreshold)
            {
                // Copied before the loop so every non-playing system starts in this step, not only
                // the first one.
                var played = _played;
                foreach (var ps in _particleSystems)
                {
                    if (!ps.isPlaying && !played)
                    {
                        _played = true;
                        _stopped = false;
                        ps.Play();
                    }
                }
            }
        }
        
        private void CheckBelowThreshold()
        {
            // Uses the _currVelocity that CheckDrasticChange set, so that method must run first in
            // each step.
            if (Mathf.Abs(_currVelocity) < minThreshold)
            {
                var stopped = _stopped;
                foreach (var ps in _particleSystems)
                {
                    if (ps.isPlaying && !stopped)
                    {
                        _played = false;
                        _stopped = true;
                        ps.Stop();
                    }
                }
            }
        }
    }
}
