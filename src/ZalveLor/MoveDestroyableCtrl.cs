/*
 * Destroys its object when a player inside its PlayerSensor performs the configured special move.
 * A player who is already mid-move on entry is checked at once. A player with no current move is
 * subscribed to PerformingSpecialMove and kept in _detectedPlayers, so a move started later inside
 * the area still counts. DestroySelf fires the UnityEvent, plays the sound, shakes the camera and
 * briefly slows time. It then optionally spawns a pooled object, saves the listed identifiers,
 * unsubscribes every tracked player and destroys the game object.
 */
using ZalveLor.Sensors;
using ZalveLor.SaveGame;
using System.Collections.Generic;
using UnityEngine;
using ZalveLor;
using DarkTonic.MasterAudio;
using UnityEngine.Events;
using EZCameraShake;

namespace ZalveLor
{
	[RequireComponent(typeof(PlayerSensor), typeof(MeshRenderer))]
	public class MoveDestroyableCtrl : BaseBehaviour
	{
		public SpecialMovesManager.SpecialMoveType allowedMove;
		public UnityEvent destroyedEvent;

		public AudioClip destroySound;

		[Header("Instantiate")]
		public GameObject instantiateOnDestroy;
		public Vector3 instantiatePosition;
		public Vector3 instantiateRotation;

		[Header("Shake")]
		public float magnitude;
		public float roughness;
		public float fadeInTime;
		public float fadeOutTime;
		public Vector3 positionInfluence;
		public Vector3 rotationInfluence;

		[Header("Other")]
		public SaveGameIdentifier[] saveGameIds;

		private PlayerSensor _sens;

		private List<PlayerController> _detectedPlayers;
		private int _timesActivated;
		private MeshRenderer _mr;
		private bool _destroyed;

		void Awake()
		{
			_sens = GetComponent<PlayerSensor>();
			_mr = GetComponent<MeshRenderer>();
			_detectedPlayers = new List<PlayerController>();
		}

		void OnEnable()
		{
			_sens.PlayerFound += OnPlayerFound;
			_sens.PlayerLost += OnPlayerLost;
		}

		void Start()
		{
		    SpecialMovesManager.SpecialMove move = SpecialMovesManager.Instance.GetMove(allowedMove);
		    // Tints the renderer with the allowed move's colour; Renderer.material returns a
		    // per-renderer instance, so only this object changes colour.
		    _mr.material.color = move.color;
		}

		void OnDisable()
		{
			_sens.PlayerFound -= OnPlayerFound;
		}

		void OnPlayerFound(object sender, PlayerSensorEventArgs e)
		{
			// A player with no current move is watched rather than judged now, so a matching move
			// performed later inside the area still destroys this object.
			if (e.player.CurrentMove == null)
			{
				e.player.PerformingSpecialMove += OnPlayerPerformingSpecialMove;
				_detectedPlayers.Add(e.player);
				return;
			}

			// A player already in some other move is neither tracked nor acted on.
			if (allowedMove == e.player.CurrentMove.moveName)
				DestroySelf();
		}

		void OnPlayerLost(object sender, PlayerSensorEventArgs e)
		{
			e.player.PerformingSpecialMove -= OnPlayerPerformingSpecialMove;
			_detectedPlayers.Remove(e.player);
		}

		void OnPlayerPerformingSpecialMove(object sender, MoveEventArgs e)
		{
			PlayerController p = (PlayerController) sender;
			if (e == null)
				return;

			if (e.moveName == allowedMove)
			{
				// Unsubscribe this player before destroying; DestroySelf also detaches every
				// tracked player.
				p.PerformingSpecialMove -= OnPlayerPerformingSpecialMove;
				DestroySelf();
			}
		}

		void DestroySelf()
		{
			destroyedEvent.Invoke();
			AudioManager.Instance.Play(destroySound, 1f, 0f, 0f, 1f, transform.position, AudioReverbPreset.Off, AudioType.SFX, false, false, true, false, null);
		    CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, positionInfluence, rotationInfluence);
		    SlowMotionManager.Instance.Enable(new SlowMotionData
		    {
	            delay = 0.05f,
	            slowDownFactor = 0.08f,
	            duration = 0.1f,
	            useSafeAutoStop = true,
	            autoStop = true,
	            overrideProfile = null,
	            profileFadeTime = 0f,
	            showScreenEffect = false,
	            slowFadeIn = 0f,
	            slowFadeOut = 0f
		    });

			if (instantiateOnDestroy != null)
			{
				var go = PoolManager.instantiate(instantiateOnDestroy, true, "Everything");
				// Position is this object's localPosition plus the offset; rotation is the
				// offset's Euler angles alone, not combined with this object's rotation.
				go.transform.localPosition = transform.localPosition + instantiatePosition;
				go.transform.localRotation = Quaternion.Euler(instantiateRotation);
			}

			// Each listed identifier is stored as true so the save records this destruction.
			foreach (var id in saveGameIds)
				SaveGameManager.SaveIdentifier(id, true);

			// Detach from every tracked player so none keeps a handler pointing at the destroyed
			// object.
			foreach (var player in _detectedPlayers)
				player.PerformingSpecialMove -= OnPlayerPerformingSpecialMove;
			_detectedPlayers.Clear();

			Destroy(gameObject);
		}
	}
}
