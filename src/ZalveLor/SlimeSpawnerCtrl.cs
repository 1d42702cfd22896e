/*
 * Spawns an object in two steps. Spawn or SpawnInstance places a hidden object at the spawner,
 * plays the spawner's opening animation and stores the object as pending. SpawnSavedPrefab later
 * shows it at spawnPoint with particles, camera shake, sound and an upward push. Spawn takes a
 * clone from PoolManager, while SpawnInstance reuses the object passed in. The start event given
 * to either call replaces targetEvent and, when not empty, is sent to the object's
 * PlayerController as it appears.
 */
using EZCameraShake;
using ZalveLor.CharacterSpecific;
using UnityEngine;
using UnityEngine.Serialization;

namespace ZalveLor
{
	public class SlimeSpawnerCtrl : BaseSpawnerCtrl
	{
		#region PUBLIC_VARIABLES
		
		[Header("General Settings")]
		[FormerlySerializedAs("debugPrefab")] public GameObject targetPrefab;
		/// <summary>
		/// Overwritten by each spawn call, so the parameterless Spawn clears it to an empty string.
		/// </summary>
		public string targetEvent;
		public SpawnerType type = SpawnerType.Wall;
		public Transform spawnPoint;
		public AudioClip spawnSound;
		public GameObject spawnParticles;
		
		[Header("Shake Settings")]
		public float magnitude;
		public float roughness;
		public float fadeInTime;
		public float fadeOutTime;
		public Vector3 positionInfluence;
		public Vector3 rotationInfluence;
		
		#endregion
		
		#region PRIVATE_VARIABLES

		private Animator _animator;
		private GameObject _targetSpawnedInstance;
		private const string SpawnerGroundTrigger = "SpawnerOpen_Ground";
		private const string SpawnerWallTrigger = "SpawnerOpen_Wall";
		
		#endregion
		
		#region UNITY_CALLBACKS

		private void Awake()
		{
			_animator = GetComponent<Animator>();
			spawnParticles.SetActive(false);
		}

		#endregion
		#region PRIVATE_UTILS
		
		private void PlayAnimation()
		{	
			// Ground spawners fire the ground opening trigger. Wall spawners fire the wall one.
			_animator.ResetTrigger(type == SpawnerType.Ground ? SpawnerGroundTrigger : SpawnerWallTrigger);
			_animator.SetTrigger(type == SpawnerType.Ground ? SpawnerGroundTrigger : SpawnerWallTrigger);
		}

		#endregion
		
		#region INTERFACE
		
		public enum SpawnerType
		{
			Wall,
			Ground
		}
		
		public GameObject Spawn() {
			// Uses targetPrefab with no start event.
			return InitSpawnProcedure(targetPrefab);
		}

		public void SpawnInstance(GameObject instance, string startEvent = "")
		{
			InitInstanceSpawnProcedure(instance, startEvent);
		}

		public GameObject Spawn(GameObject prefab, string startEvent = "") {
			return InitSpawnProcedure(prefab, startEvent);
		}

		/// <summary>
		/// Returns when no instance is waiting from Spawn or SpawnInstance.
		/// </summary>
		public void SpawnSavedPrefab()
		{
			if (_targetSpawnedInstance == null)
			{
				return;
			}

			_targetSpawnedInstance.SetActive(true);

			var playerCtrl = _targetSpawnedInstance.GetComponent<PlayerController>();

			if (!string.IsNullOrEmpty(targetEvent))
			{
				
				// The reaction is sent with the spawned object itself as its second argument.
				playerCtrl.TriggerReaction(targetEvent, _targetSpawnedInstance);
			}

			// The object is moved from the spawner's origin, where it waited hidden, to the exit
			// point.
			_targetSpawnedInstance.transform.position = spawnPoint.position;
			
			// Turning the particles off and on again restarts them for each spawn.
			spawnParticles.SetActive(false);
			spawnParticles.SetActive(true);
			
			CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, positionInfluence, rotationInfluence);
			AudioManager.Instance.Play(spawnSound, 1, 0, 0, 1, transform.position, AudioReverbPreset.Off, AudioType.SFX,false,false,false,false);
			
			// VelocityChange adds throwForceMultiplier along the spawner's up axis as a speed
			// change, ignoring the body's mass.
			playerCtrl.rigidbody.AddForce(transform.up * throwForceMultiplier,ForceMode.VelocityChange);
			
		}

		private void InitInstanceSpawnProcedure(GameObject instance, string startEvent = "") {
			// Hidden until SpawnSavedPrefab, so the object is not seen during the opening
			// animation.
			instance.SetActive(false);
			instance.transform.position = transform.position;
			
			var enemy = instance.GetComponent<EnemyCtrl>();
			
			if (enemy != null)
			{
				// Lets the enemy refer back to the spawner that produced it.
				enemy.LastSpawnedBy = this;	
			}
			
			PlayAnimation();

			_targetSpawnedInstance = instance;
			targetEvent = startEvent;
		}
		
		private GameObject InitSpawnProcedure(GameObject prefab, string startEvent = "") {
			// The clone comes from PoolManager and is returned to the caller while it is still
			// inactive.
			var clone = PoolManager.instantiate(prefab);
			clone.SetActive(false);
			clone.transform.position = transform.position;
			
			var enemy = clone.GetComponent<EnemyCtrl>();

			if (enemy != null)
			{
				enemy.LastSpawnedBy = this;
			}
			
			PlayAnimation();
			_targetSpawnedInstance = clone;
			targetEvent = startEvent;
			
			return clone;
		}
		#endregion
		#region EVENT_HANDLERS
		#endregion
	}
}
