/*
 * Drives a press whose moving part travels from startPoint to endPoint and back, crushing players
 * and trash bins caught under it. A stroke starts when the main sensor sees an allowed player or
 * the trash bin sensor fires. _mover holds the running coroutine, and the sensor handlers start
 * nothing while it is set. StartMotion arms the moving sensor after a short delay, animates down,
 * shakes and plays the impact, waits stayTime and rises, then EndProcess decides whether to go
 * again. A trash bin hit mid-stroke is compressed and the part rises early through
 * ResetMotionPosition.
 */
using ZalveLor.Sensors;
using System.Collections;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
using EZCameraShake;

namespace ZalveLor
{
	public class PressCtrl : PropCtrl
	{
		[Header("Props")]
		public GameObject movingPart;
		public PlayerSensor mainSensor;
		public TrashBinSensor trashBinSensor;
		public PlayerSensor movingSensor;
		public TrashBinSensor trashBinMovingSensor;

		public Transform startPoint;
		public Transform endPoint;

		/// <summary>
		/// Gates ActivateProp; EnableProp sets it, for example from PropCardActivationCtrl.
		/// </summary>
		public bool propEnabled;

		[Header("Motion")]
		public Curves.CurveType downMotionCurve;
		public Curves.CurveType upMotionCurve;
		public float initialDelay;
		public float downTravelTime;
		public float upTravelTime;
		public float stayTime;

		[Header("Shake")]
		public float magnitude;
		public float roughness;
		public float fadeInTime;
		public float fadeOutTime;
		public Vector3 positionInfluence;
		public Vector3 rotationInfluence;

		[Header("Behaviour")]
		public ReactionData data;
		public AudioClip impactSound;
		public bool infiniteMotion;
		public PlayerController.Character[] canTriggerPress;
		public bool everyoneCanTrigger;
		public ParticleSystem killParticles;
		public bool poweredOff;
		public GameObject[] poweredOnParts;
		public GameObject[] poweredOffParts;

		/// <summary>
		/// Running stroke coroutine; while non-null the sensor handlers start no new stroke, and
		/// EndProcess clears it.
		/// </summary>
		private Coroutine _mover;
		/// <summary>
		/// True from 0.08 s into a stroke until impact or a crushed trash bin; only then do the
		/// moving sensors kill or compress.
		/// </summary>
		private bool _canDoDamage;

		void Awake()
		{
			// Sets the power state and its visible parts before any sensor event can arrive.
			if (poweredOff)
				PowerOff();
			else
				PowerOn();
		}

		void OnEnable()
		{
			mainSensor.PlayerFound += OnMainSensorPlayerFound;
			movingSensor.PlayerFound += OnMovingSensorPlayerFound;

			if (trashBinSensor != null)
				trashBinSensor.TrashBinFound += OnTrashBinFound;

			if (trashBinMovingSensor != null)
				trashBinMovingSensor.TrashBinFound += OnMovingTrashBinFound;
		}

		void OnDisable()
		{
			mainSensor.PlayerFound -= OnMainSensorPlayerFound;
			movingSensor.PlayerFound -= OnMovingSensorPlayerFound;

			if (trashBinSensor != null)
				trashBinSensor.TrashBinFound -= OnTrashBinFound;

			if (trashBinMovingSensor != null)
				trashBinMovingSensor.TrashBinFound -= OnMovingTrashBinFound;
		}

		void Start()
		{
			movingPart.transform.position = startPoint.position;
			// The moving sensor stays off while idle; EventuallyEnableMovingSensor turns it on
			// during a stroke.
			movingSensor.enabled = false;
		}

		void OnTrashBinFound(object sender, TrashBinFoundEventArgs e)
		{
			if (_mover != null)
				return;

			if (poweredOff)
				return;

			ActivateProp();
		}

		void OnMovingTrashBinFound(object sender, TrashBinFoundEventArgs e)
		{
			if (!_canDoDamage)
				return;

			if (poweredOff)
				return;

			CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, positionInfluence, rotationInfluence);
			AudioManager.Instance.Play(impactSound, spawnPosition: transform.position);
			e.trashBin.SetCompressed(true);
			_canDoDamage = false;
			movingSensor.enabled = false;

			// Abort the down stroke and lift the part from wherever it stopped.
			StopCoroutine(_mover);
			_mover = StartCoroutine(ResetMotionPosition());

	        // If the platform collides with a trash bin, it sets the trash bin to compressed and plays a sound
		}

		void OnMainSensorPlayerFound(object sender, PlayerSensorEventArgs e)
		{
			if (_mover != null)
				return;

			if (poweredOff)
				return;

			// Either a listed character or everyoneCanTrigger starts the stroke.
			if (canTriggerPress.Contains(e.player.character) || everyoneCanTrigger)
				ActivateProp();
		}

		void OnMovingSensorPlayerFound(object sender, PlayerSensorEventArgs e)
		{
			if (!_canDoDamage)
				return;

			if (poweredOff)
				return;

			// Deactivated here and reactivated below only when the victim has no BarrelProperties.
			killParticles.gameObject.SetActive(false);

			// The victim's AudioListener is detached and left at the victim's position, so a
			// listener stays in the scene after the victim is released to the pool.
			var al = e.player.GetComponentInChildren<AudioListener>();
			if (al != null)
			{
				al.transform.SetParent(null);
				al.transform.position = e.player.transform.position;
			}

			e.player.Die();
			// Environment characters raise nothing; Player raises the player-death event and
			// achievement, and any other character raises the enemy ones.
			if (e.player.character != PlayerController.Character.Environment)
			{
				if (e.player.character == PlayerController.Character.Player)
				{
					EventsManager.TriggerEvent("PlayerKilledByPress", null);
					GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_DIE_UNDER_PRESS);
				}
				else
				{
					EventsManager.TriggerEvent("EnemyKilledByPress", null);
					GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_KILL_ENEMY_WITH_PRESS);
				}
			}


			PoolManager.release(e.player.gameObject, "Everything");

			var barrel = e.player.GetComponent<BarrelProperties>();
			if (barrel == null)
				killParticles.gameObject.SetActive(true);
		}

		public void EndProcess()
		{
			// Called at the end of both coroutines; clearing _mover lets the sensors start a new
			// stroke.
			StopCoroutine(_mover);
			_mover = null;
			movingSensor.enabled = false;

			// With infiniteMotion the press restarts at once, whoever is under it.
			if (infiniteMotion)
			{
				ActivateProp();
				return;
			}

			foreach (var p in mainSensor.detectedPlayers)
			{
				var numPlayers = mainSensor.detectedPlayers.Count;
				// A stroke repeats only for a living player whose character may trigger it, or for
				// any living player when everyoneCanTrigger is set.
				var condition = (canTriggerPress.Contains(p.character) || (everyoneCanTrigger && numPlayers > 0)) && !p.dead;

				if (condition)
				{
					ActivateProp();
					// Return after the first match so only one stroke starts.
					return;
				}
			}

	        // Otherwise a trash bin still in range repeats the stroke; with nothing to act on, the
	        // press stays idle until a sensor fires.
	        if (trashBinSensor != null && trashBinSensor.sensingTrashBin)
	        {
	        	ActivateProp();
	            return;
	        }
		}

		IEnumerator EventuallyEnableMovingSensor()
		{
			// The moving sensor and damage stay off for the first 0.08 s of the stroke.
			yield return new WaitForSeconds(0.08f);
			_canDoDamage = true;
			movingSensor.enabled = true;
		}

		IEnumerator ResetMotionPosition()
		{
			// Captured once so the lift starts from where the down stroke was stopped.
			var currentPos = movingPart.transform.position;

	        yield return Curves.Animate(0, upTravelTime, Curves.GetCurve(upMotionCurve), (currentStep) =>
	        {
	            movingPart.transform.position = Vector3.Lerp(currentPos, startPoint.position, currentStep);
	        });

	        EndProcess();
		}

	    IEnumerator StartMotion()
		{
			StartCoroutine(EventuallyEnableMovingSensor());

			// After initialDelay, interpolates from startPoint to endPoint over downTravelTime
			// along the chosen curve.
			yield return Curves.Animate(initialDelay, downTravelTime, Curves.GetCurve(downMotionCurve), (currentStep) =>
			{
				movingPart.transform.position = Vector3.Lerp(startPoint.position, endPoint.position, currentStep);
			});

			CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, positionInfluence, rotationInfluence);

			AudioManager.Instance.Play(impactSound, spawnPosition: transform.position);
	    	// Damage ends at impact, so anything entering while the part rests or rises is not
	    	// hurt.
	    	_canDoDamage = false;

			yield return new WaitForSeconds(stayTime);

	        yield return Curves.Animate(0, upTravelTime, Curves.GetCurve(upMotionCurve), (currentStep) =>
	        {
	            movingPart.transform.position = Vector3.Lerp(endPoint.position, startPoint.position, currentStep);
	        });

	        EndProcess();
		}

		public override void EnableProp()
		{
			propEnabled = true;
		}

		/// <summary>
		/// The delay argument is not used; the stroke's start delay comes from initialDelay in
		/// StartMotion.
		/// </summary>
		public override void ActivateProp(float delay = 0)
		{
			if (!propEnabled)
				return;

			// Unlike the sensor handlers, this checks neither _mover nor poweredOff.
			_mover = StartCoroutine(StartMotion());
		}

		public override void PropUsed()
		{
		}

		/// <summary>
		/// PowerOn and PowerOff set the two part arrays to opposite active states.
		/// </summary>
		public void PowerOn()
		{
			poweredOff = false;

			foreach (var pp in poweredOnParts)
				pp.SetActive(true);

			foreach (var pp in poweredOffParts)
				pp.SetActive(false);
		}

		public void PowerOff()
		{
			poweredOff = true;

			foreach (var pp in poweredOnParts)
				pp.SetActive(false);

			foreach (var pp in poweredOffParts)
				pp.SetActive(true);
		}
	}
}
