/*
 * Runs a pushable bin that swaps between two sets of meshes and colliders, an uncompressed one and
 * a compressed one. Grabbing switches the rigidbody's constraints. Animation-driven moving lowers
 * the mass and loops a push sound, and ending the move restores the heavier mass and stops the
 * sound. A child SquareGroundChecker drives the landing feedback (sound, camera shake and
 * particles) and an Airborne event that is passed on to listeners. Compressing can raise a global
 * event, unlock an achievement and make Rhino players in the reaction sensor's range play a
 * reaction.
 */
using System;
using System.Collections;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.CharacterSpecific
{
    [SelectionBase]
    [RequireComponent(typeof(Rigidbody))]
    public class TrashBinCtrl : BaseBehaviour
    {
        /// <summary>
        /// Picked in the inspector through startState; Awake applies the matching mesh and collider
        /// set once.
        /// </summary>
        public enum TrashBinState
        {
            Uncompressed,
            Compressed,
        }

        #region Classs structure

        #region Inspector

        public TrashBinState startState;

        public GameObject frontGrabPoint; // Not in use
        public GameObject backGrabPoint; // Not in use

        public Collider mainCollider;
        public Collider mainCompressedCollider;

        public GameObject mesh;
        public GameObject compressedMesh;

        public GameObject colliders;
        public GameObject compressedColliders;

        public AudioClip pushSound;
        public AudioClip groundedSound;

        public float shakeRoughness;
        public float shakeMagnitude;
        public float shakeFadeInTime;
        public float shakeFadeOutTime;

        public GameObject groundHitParticles;

        public string grabberOnCompressedReaction;

        public PlayerSensor reactionRangeSensor;

        #endregion


        #region Fields

        private Rigidbody _rb;
        private SquareGroundChecker _gc;
        private AudioSource _audio;
        private AudioManager _am;

        #endregion

        #endregion

        #region Events        

        /// <summary>
        /// Raised each time the ground checker reports that the bin has left the ground.
        /// </summary>
        public event EventHandler Airborne;

        #endregion

        #region Behaviour Functions

        private void Awake()
        {
            _rb = GetComponent<Rigidbody>();
            _gc = GetComponentInChildren<SquareGroundChecker>();
            _am = FindObjectOfType<AudioManager>();
            _audio = GetComponent<AudioSource>();

            groundHitParticles.SetActive(false); //should only be shown when falling back

            if (startState == TrashBinState.Compressed)
            {
                // Passing false applies the compressed set without raising TrashBinPressed or
                // unlocking the achievement, so a bin that starts compressed does not count as
                // pressed; the area reaction still runs.
                SetCompressed(false);
            }
            else if (startState == TrashBinState.Uncompressed)
            {
                
                SetUncompressed();
            }
            
        }

        private void OnEnable()
        {
            // Grounded is hooked only after a 6 second wait, so landings in the first 6 seconds
            // after enabling give no sound, shake or particles; Airborne is forwarded at once.
            StartCoroutine(AddGroundedEventDelegate());
            _gc.Airborne += OnAirborne;
        }

        private void OnDisable()
        {
            // Removing a Grounded handler that the delayed add has not yet attached leaves the
            // event unchanged.
            _gc.Grounded -= OnGrounded;
            _gc.Airborne -= OnAirborne;
        }

        private IEnumerator AddGroundedEventDelegate()
        {
            yield return new WaitForSeconds(6f);
            _gc.Grounded += OnGrounded;
        }

        private void OnGrounded()
        {
            // Switching the particle object off before turning it on means each landing
            // re-activates it, even if it is still active from the previous landing.
            groundHitParticles.SetActive(false);
            _am.Play(groundedSound, 1f, 0f, 0f, 1f, transform.position, AudioReverbPreset.Off, AudioType.SFX, false, false, false, false, null);
            // Magnitude, roughness and fade times come from the inspector and are sent to the
            // shared CameraShaker instance.
            EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeFadeInTime, shakeFadeOutTime, Vector3.one, Vector3.one);
            groundHitParticles.SetActive(true);
        }

        private void OnAirborne()
        {
            if (Airborne != null)
            { 
                Airborne(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Methods

        #region Public interface

        public void TriggerOwnerRelease()
        {
        }

        #region Movable actions

        public void StartGrabbing()
        {
            // Grabbing frees the position so the bin can be pushed, while its rotation stays
            // frozen.
            RemoveMovingConstraints();
        }

        public void EndGrabbing()
        {
            AddMovingConstraints();
        }

        // This should be called from animation events
        public void StartMoving()
        {
            // EndMoving restores a mass of 300 and stops the loop, so each StartMoving needs a
            // matching EndMoving or the bin stays light and the sound keeps playing.
            SetMass(90);
            PlayMovingSound();
        }

        // This should be called from animation events
        public void EndMoving()
        {
            SetMass(300);
            StopMovingSound();
        }


        public void TriggerAreaReaction()
        {
            // Only Rhinos react; other players in range are skipped.
            foreach (var player in reactionRangeSensor.detectedPlayers)
            {
                if (player.character != PlayerController.Character.Rhino)
                {
                    continue;
                }

                player.TriggerReaction(grabberOnCompressedReaction);
            }
        }
        #endregion

        #region Compressable actions

        /// <summary>
        /// With triggerEvent true, the default, each call raises TrashBinPressed and unlocks the
        /// press achievement, including repeat calls on a bin that is already compressed.
        /// </summary>
        public void SetCompressed(bool triggerEvent = true)
        {
            if (triggerEvent)
            {
                EventsManager.TriggerEvent("TrashBinPressed");
                GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_PRESS_TRASH_BIN);
            }

            mesh.SetActive(false);
            colliders.SetActive(false);

            compressedMesh.SetActive(true);
            compressedColliders.SetActive(true);

            mainCompressedCollider.enabled = true;
            mainCollider.enabled = false;

            // Every compression, including one applied from Awake, asks the detected Rhino players
            // to play grabberOnCompressedReaction.
            TriggerAreaReaction();
        }

        /// <summary>
        /// The inverse swap of SetCompressed, but it raises no event, unlocks nothing and triggers
        /// no area reaction.
        /// </summary>
        public void SetUncompressed()
        {
            compressedMesh.SetActive(false);
            compressedColliders.SetActive(false);

            mesh.SetActive(true);
            colliders.SetActive(true);

            mainCompressedCollider.enabled = false;
            mainCollider.enabled = true;
        }

        #endregion
        #endregion

        #region Private:

        public void RemoveMovingConstraints()
        {
            // Replaces all constraints: position becomes fully free and only rotation stays
            // frozen.
            _rb.constraints = RigidbodyConstraints.FreezeRotation;
        }

        public void AddMovingConstraints()
        {
            // Locks horizontal position and all rotation but leaves Y free, so a released bin can
            // still fall and land.
            _rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ |
                              RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY |
                              RigidbodyConstraints.FreezeRotationZ;
        }

        private void PlayMovingSound()
        {
            // Loops pushSound on the bin's own AudioSource until StopMovingSound stops it.
            _audio.clip = pushSound;
            _audio.loop = true;
            _audio.Play();
        }

        private void StopMovingSound()
        {
            _audio.Stop();
        }

        private void SetMass(float mass)
        {
            _rb.mass = mass;
        }


        #endregion

        #endregion

        /// <summary>
        /// Editor helper that draws a line and a small sphere to each assigned grab point while the
        /// bin is selected.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (frontGrabPoint != null)
            {
                Gizmos.DrawLine(transform.position, frontGrabPoint.transform.position);
                Gizmos.DrawSphere(frontGrabPoint.transform.position, 0.1f);
            }

            if (backGrabPoint != null)
            {
                Gizmos.DrawLine(transform.position, backGrabPoint.transform.position);
                Gizmos.DrawSphere(backGrabPoint.transform.position, 0.1f);
            }
        }

    }
}
