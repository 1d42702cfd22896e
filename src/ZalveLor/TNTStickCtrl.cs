/*
 * Explosive stick driven by a MonsterLove state machine with Idle, Ignite, Throw and Explode
 * states, whose *_Enter methods run on entering each state. Init runs once from Awake, caches the
 * components and starts in Ignite or Idle according to igniteOnAwake. Throw launches the stick
 * toward the Rhino character and switches to Ignite, which fires the animator trigger, shows the
 * fuse particles and plays the audio. Explode hits eligible players within damageRadius, spawns
 * pooled particles, plays the sound, shakes the camera and destroys the object.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using EZCameraShake;
using MonsterLoveState = MonsterLove.StateMachine;
using UnityEngine;
using ZalveLor;

namespace ZalveLor
{
	[RequireComponent(typeof(AudioSource), typeof(Animator))]
	public class TNTStickCtrl : BaseBehaviour
	{
		public enum States { Idle, Ignite, Throw, Explode }

		/// <summary>
		/// ChangeState on this machine calls the matching *_Enter method of this component.
		/// </summary>
		public MonsterLoveState.StateMachine<States> StateMachine { get; private set; }

		[Header("General Attributes")]
		public GameObject explosionParticles;
		public AudioClip explosionSound;
		public float damageRadius;
		public float damage;
		public string explosionReaction;
		public string animatorTrigger;
		public bool igniteOnAwake;
		public GameObject ignitedParticles;
		public Vector3 spawnForceMultiplier;

		[Header("Camera Shake")]
		public float magnitude;
		public float roughness;
		public float fadeInTime;
		public float fadeOutTime;
		public Vector3 positionInfluence;
		public Vector3 rotationInfluence;

		private AudioSource _audio;
		private Animator _animator;

		private int _animatorTriggerId;
		private Rigidbody _rb;
		/// <summary>
		/// Guards Init so repeated calls do nothing.
		/// </summary>
		private bool _initialized;

		void Awake()
		{
			Init();
		}

		void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, damageRadius);
		}

		public void Ignite_Enter()
		{
			_animator.SetTrigger(_animatorTriggerId);
			ignitedParticles.SetActive(true);
			_audio.Play();
		}

		public void Explode_Enter()
		{
			// Collects each PlayerController with a collider in range that is hittable, not
			// knocked out and has life above zero; Distinct stops a player with several colliders
			// from being hit twice.
			var players = Physics.OverlapSphere(transform.position, damageRadius)
				.Where(c => c.GetComponent<PlayerController>() != null)
				.Where(c => !c.GetComponent<PlayerController>().knockedOut)
				.Where(c => c.GetComponent<PlayerController>().hittable)
				.Where(c => c.GetComponent<PlayerController>().life > 0)
				.Select(c => c.GetComponent<PlayerController>())
				.Distinct()
				.ToList();

			var rd = new ReactionData
			{
				reactionName = explosionReaction,
				blockBreak = true,
				damage = damage,
				hitCollider = HitCollider.Position.FrontUpper,
				knockback = Vector3.zero,
				silent = false
			};

			// Every target gets the same ReactionData, with no knockback.
			players.ForEach(p => p.TriggerReaction(rd));

			var explosion = PoolManager.instantiate(explosionParticles, true, "Everything");
			explosion.transform.position = transform.position;

			AudioManager.Instance.Play(explosionSound, volume: _audio.volume, spawnPosition: transform.position);

			CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, positionInfluence, rotationInfluence);

			// The stick itself is destroyed, not pooled, after spawning the pooled effect.
			Destroy(gameObject);
		}

		public void Throw_Enter()
		{
			var direction = Utilities.Math.GetDirection3ToCharacter(gameObject, PlayerController.Character.Rhino, Vector3.zero);
			// The direction is combined with spawnForceMultiplier and applied as an instant
			// velocity change, ignoring mass.
			_rb.AddForce(direction.Mul(spawnForceMultiplier), ForceMode.VelocityChange);
			StateMachine.ChangeState(States.Ignite);
		}

		private void Init()
		{
			if (_initialized)
				return;

			StateMachine = MonsterLoveState.StateMachine<States>.Initialize(this);

			_audio = GetComponent<AudioSource>();
			_animator = GetComponent<Animator>();
			_rb = GetComponent<Rigidbody>();
			// Stops any playing sound so the fuse audio starts only in Ignite_Enter.
			_audio.Stop();

			_audio.playOnAwake = false;
			_animatorTriggerId = Animator.StringToHash(animatorTrigger);
			ignitedParticles.SetActive(false);

			// Entering Ignite calls Ignite_Enter at once, so the components and trigger id above
			// must already be set.
			StateMachine.ChangeState(igniteOnAwake ? States.Ignite : States.Idle);
			_initialized = true;
		}
	}
}
