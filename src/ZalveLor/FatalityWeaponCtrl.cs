/*
 * A throwable, animated weapon that can hit other players. Awake caches its Rigidbody,
 * PlayerSensor and child Spine skeletons and starts the usage counter at maxUsages; the animation
 * methods drive the main skeleton and every cached skeleton together. The hitbox starts off and is
 * armed by ThrowForward or ActivateHitBox. After that, each non-host player the sensor finds that
 * is not dead and has life above zero takes hitReactionData from weaponOwner, and the weapon
 * rebounds.
 */
using System;
using ZalveLor.Sensors;
using Spine.Unity;
using UnityEngine;


namespace ZalveLor
{
    public class FatalityWeaponCtrl : EntityCtrl, IGenericFatalityWeapon
    {
        public FatalityWeaponSlotCtrl Slot { get; set; }
        public PlayerController weaponOwner;
        public SkeletonAnimation mainSkeleton;
        public Rigidbody Rigidbody { get; private set; }

        public FatalityWeaponType type;
        
        public int maxUsages = 4;
        public bool usedTooMuch = false;

        public event EventHandler WeaponUsedTooMuch;

        public string initialAnimationName;
        public string idleAnimationName;
        public string jogAnimationName;
        public string airborneAnimationName;
        public string airborneLandAnimationName;

        [Header("Hit")]
        public ReactionData hitReactionData;
        public Vector3 hitReboundForce;
        public AudioClip hitSfx;
        public GameObject hitVfx;
       
        
        /// <summary>
        /// Counts down from maxUsages once per UpdateUsage call.
        /// </summary>
        int _currentUsages = 0;
        PlayerController _pc;
        SkeletonAnimation[] _otherSkeletons;
        PlayerSensor _ps;
        /// <summary>
        /// Nothing in this class turns it back off after arming, so later sensor hits keep landing
        /// while the weapon stays enabled.
        /// </summary>
        bool _hitboxEnabled;
        
        void Awake()
        {
            _currentUsages = maxUsages;
            Rigidbody = GetComponent<Rigidbody>();

            // GetComponentsInChildren includes this GameObject too, so the array can contain
            // mainSkeleton.
            _otherSkeletons = GetComponentsInChildren<SkeletonAnimation>();
            // Not required by an attribute, but OnEnable subscribes to it, so the object must
            // carry a PlayerSensor.
            _ps = GetComponent<PlayerSensor>();

            _hitboxEnabled = false;
        }
        
        void OnEnable()
        {
            _ps.PlayerFound += OnPlayerFound;
        }

        void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (!_hitboxEnabled) return;
            if (e.player.character == PlayerController.Character.Host) return;
            if (e.player.dead) return;
            if (e.player.life <= 0f) return; // prevent multiple hits
            
            // Points knockback x along the weapon's horizontal movement. The sign is set from the
            // magnitude on every hit, so it does not carry over into the next hit.
            hitReactionData.knockback.x = Rigidbody.velocity.x > 0 ? Mathf.Abs(hitReactionData.knockback.x) : -Mathf.Abs(hitReactionData.knockback.x);
            
            // weaponOwner is set by a subclass Spawn or in the inspector; the reaction is
            // attributed to that owner's GameObject.
            e.player.TriggerReaction(hitReactionData, weaponOwner.gameObject);

            if (hitSfx != null)
            {
                AudioManager.Instance.Play(hitSfx, 1f, 0f, 0f, 1f, transform.position, AudioReverbPreset.Off,
                    AudioType.SFX, false, false, false, false, null);
            }
            
            if (hitVfx != null)
            {
                // Takes the impact effect from the pool and places it at the weapon.
                var vfx = PoolManager.instantiate(hitVfx, true, "VFX");
                vfx.transform.position = transform.position;
            }

            // Chooses the rebound direction against the current velocity and stores the sign back
            // into hitReboundForce.
            hitReboundForce.x = Rigidbody.velocity.x > 0 ? -Mathf.Abs(hitReboundForce.x) : Mathf.Abs(hitReboundForce.x);
            // Zeroing velocity first makes the rebound a fixed speed change regardless of incoming
            // speed; e.g. moving at x = 5 with hitReboundForce.x = 3 leaves the weapon moving at x
            // = -3.
            Rigidbody.velocity = Vector3.zero;
            Rigidbody.AddForce(hitReboundForce, ForceMode.VelocityChange);
        }

        protected void PlayAnimation(string animationName, bool loop = false)
        {
            // Replaces whatever runs on track 0 of the main skeleton only.
            mainSkeleton.state.SetAnimation(0, animationName, loop);
        }

        protected void ActivateHitBox()
        {
            _hitboxEnabled = true;
        }

        public void UpdateUsage()
        {
            // Example: with maxUsages 4, the fourth call reaches zero and raises
            // WeaponUsedTooMuch; every later call raises it again, since the count keeps dropping
            // below zero.
            _currentUsages--;
            
            if (_currentUsages <= 0)
            {
                usedTooMuch = true;
                if (WeaponUsedTooMuch != null)
                {
                    WeaponUsedTooMuch(this, EventArgs.Empty);
                }
            }
        }

        private void OnPlayerReaction()
        {
            ThrowAway(new Vector3(0, 6, 0));
        }

        public void Pickup()
        {
            PlayAnimation(initialAnimationName);

            foreach (var skeleton in _otherSkeletons)
            {
                skeleton.state.SetAnimation(0, initialAnimationName, false);
            }
        }

        public void Idle()
        {
            PlayAnimation(idleAnimationName, true);

            foreach (var skeleton in _otherSkeletons)
            {
                skeleton.state.SetAnimation(0, idleAnimationName, true);
            }
        }

        public void Jog()
        {
            PlayAnimation(jogAnimationName, true);

            foreach (var skeleton in _otherSkeletons)
            {
                skeleton.state.SetAnimation(0, jogAnimationName, true);
            }
        }

        public void Airborne()
        {
            PlayAnimation(airborneAnimationName);

            foreach (var skeleton in _otherSkeletons)
            {
                // Unlike the main skeleton, which plays it once, the cached skeletons loop the
                // airborne animation.
                skeleton.state.SetAnimation(0, airborneAnimationName, true);
            }
        }

        public void AirborneLand()
        {
            PlayAnimation(airborneLandAnimationName);

            foreach (var skeleton in _otherSkeletons)
            {
                skeleton.state.SetAnimation(0, airborneLandAnimationName, false);
            }
        }

        public void ThrowAway(Vector3 force)
        {
            Airborne();
            // Switching off isKinematic hands the weapon to physics before the velocity change is
            // applied.
            Rigidbody.isKinematic = false;
            Rigidbody.WakeUp();
            Rigidbody.AddForce(force, ForceMode.VelocityChange);
        }

        /// <summary>
        /// Same as ThrowAway except that it also arms the hitbox, so the thrown weapon can hit
        /// players.
        /// </summary>
        public void ThrowForward(Vector3 force)
        {
            Airborne();
            Rigidbody.isKinematic = false;
            Rigidbody.WakeUp();
            Rigidbody.AddForce(force, ForceMode.VelocityChange);
            _hitboxEnabled = true;
        }
    }
}
