/*
 * Runs a physics-driven falling object that stays kinematic until Activate gives it an owner and
 * hands the Rigidbody to physics. While it falls, FixedUpdate spins the mesh. When the child
 * GroundChecker raises Grounded, the object freezes, shakes the camera, plays the impact sound,
 * spawns a pooled impact effect and destroys itself. Meanwhile, every player the PlayerSensor
 * reports gets reactionData applied, except the owner and any character in excludeCharacters.
 * Activate reads the _rb that Awake caches, so Awake must have run first.
 */
using System;
using System.Collections;
using System.Linq;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor), typeof(Rigidbody))]
    public class FallingObjectCtrl : PlayerBehaviour
    {
        [Header("General Settings")]
        public ReactionData reactionData;
        public PlayerController owner;
        public bool readyOnAwake = false;
        public PlayerController.Character[] excludeCharacters;
        public GameObject mesh;
        public Vector3 constantRotation;
        public bool hideProjectorDuringSpawn;
        public GameObject projector;

        [Header("Shake")]
        public float magnitude;
        public float roughness;
        public float fadeInTime;
        public float fadeOutTime;
        public Vector3 positionInfluence;
        public Vector3 rotationInfluence;

        [Header("Audio")]
        public AudioClip impactSound;

        [Header("Visual FX")]
        public string impactFxName;

        private PlayerSensor _s;
        private GroundChecker _gc;
        private Rigidbody _rb;
        private bool _activated;
        private const float DisappearDelay = 0.05f;
        private bool _grounded;
        private VisualFXManager _vfxm;

        /// <summary>
        /// Uses the _rb cached in Awake. Passing null leaves the object ownerless, so no player is
        /// spared as owner.
        /// </summary>
        public void Activate(PlayerController o)
        {
            owner = o;
            _activated = true;
            _rb.isKinematic = false;
        }

        private void Awake()
        {
            if (projector != null)
            {
                projector.SetActive(false);
                // The projector starts hidden and ShowProjector turns it back on after two
                // end-of-frame waits.
                StartCoroutine(ShowProjector());
            }

            _vfxm = FindObjectOfType<VisualFXManager>();
            _s = GetComponent<PlayerSensor>();
            _rb = GetComponent<Rigidbody>();
            _gc = GetComponentInChildren<GroundChecker>();

            // Kinematic means no gravity, so the object hangs in place until Activate clears this
            // flag.
            _rb.isKinematic = true;

            _s.PlayerFound += OnPlayerFound;
            _gc.Grounded += OnGrounded;

            // Starts the fall at once with whatever owner was set in the inspector, which may be
            // null.
            if (readyOnAwake)
            {
                Activate(owner);
            }
        }

        private void OnDisable()
        {
            _s.PlayerFound -= OnPlayerFound;
            _gc.Grounded -= OnGrounded;
        }

        private void FixedUpdate()
        {
            // _grounded is set in OnGrounded, so the spin stops for any physics step that runs
            // before Destroy takes effect.
            if (_grounded)
            {
                return;
            }
            Rotate();
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // If owner is null, every player not in excludeCharacters is hit. The reaction's
            // source is then PlayerCtrl's GameObject instead of the owner's.
            if (e.player != owner && !excludeCharacters.Contains(e.player.character))
            {
                e.player.TriggerReaction(reactionData, owner == null ? PlayerCtrl.gameObject : owner.gameObject);
            }
        }

        private void OnGrounded()
        {
            // Freezing the body keeps physics from moving the object further during its last
            // frame.
            _rb.isKinematic = true;
            _grounded = true;
            EZCameraShake.CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime,
                positionInfluence, rotationInfluence);
            AudioManager.Instance.Play(impactSound, spawnPosition: transform.position);

            var go = _vfxm.GetFX(impactFxName);

            // If no effect is registered under impactFxName, the spawn is skipped, but the shake
            // and the sound have already played.
            if(go != null)
            {
                GameObject fX = PoolManager.instantiate(go, false, "Everything");
                fX.transform.position = transform.position;
            }

            Destroy(gameObject);
        }

        private IEnumerator DestroySelf()
        {
            yield return new WaitForSeconds(DisappearDelay);
            Destroy(gameObject);
        }

        private IEnumerator ShowProjector()
        {
            // Two end-of-frame waits delay the projector by two rendered frames after Awake.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            if (projector != null)
            {
                projector.SetActive(true);
            }
        }

        private void Rotate()
        {
            if (mesh == null)
            {
                return;
            }
            // constantRotation is in degrees per second, scaled to the physics step. For example,
            // (0, 90, 0) with a 0.02 s step turns the mesh 1.8° about Y per FixedUpdate.
            mesh.transform.Rotate(constantRotation * Time.fixedDeltaTime);
        }
    }
}
