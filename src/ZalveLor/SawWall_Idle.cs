/*
 * Players entering a named sensor are snapped to the nearest reference point, given a reaction,
 * turned toward this player and watched for death. When a trapped player dies, it gets pooled kill
 * particles and a sound, its audio listener is detached, non-Slime kills raise an event and an
 * achievement, and the player is released to the pool.
 */
using System.Linq;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class SawWall_Idle : PlayerStateAction {

		public FsmString sensorName;
		public ReactionData enemyReaction;
		public GameObject killParticlesPrefab;
		public AudioClip killSoundFx;

		private PlayerSensor _sensor;
		private ReferencePointCtrl[] _refPoints;

		public override void OnEnter() {
			// Get Sensor
			_refPoints = playerCtrl.GetComponentsInChildren<ReferencePointCtrl>();
			// SingleOrDefault expects at most one sensor with this name; a missing one logs an
			// error and ends the action.
			_sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>()
				.SingleOrDefault(s => s.name == sensorName.Value);
			if (_sensor == null) {
				Debug.LogError(LogTag + "No sensor named " + sensorName.Value);
				Finish();
				return;
			}

			_sensor.PlayerFound += OnPlayerFound;
			_sensor.PlayerLost += PlayerLost;
		}


		public override void OnExit() {
			if (_sensor == null) return;
			_sensor.PlayerFound -= OnPlayerFound;
			_sensor.PlayerLost -= PlayerLost;
		}

		private void OnPlayerFound(object sender, PlayerSensorEventArgs e) {
			if (!e.player.trapped) {
				// Junkie characters are never watched for death.
				if(e.player.character != PlayerController.Character.Junkie) {
					e.player.Death += OnPlayerDeath;
				}

				Transform[] refs = _refPoints.Select(r => r.transform).ToArray();

				var bestRef = Utilities.GetClosestObject(e.player.transform, refs);
				// Only x and y snap to the closest reference point; the player's z is kept.
				e.player.transform.position = new Vector3(bestRef.transform.position.x, bestRef.transform.position.y, e.player.transform.position.z);
				e.player.TriggerReaction(enemyReaction, playerCtrl.gameObject);

				Utilities.FacePlayer(e.player, playerCtrl);
			}
		}

		private void PlayerLost(object sender, PlayerSensorEventArgs e) {
			// Once a player is trapped, leaving the sensor keeps the Death subscription, so the
			// kill is still handled.
			if (!e.player.trapped) {
				if(e.player.character != PlayerController.Character.Junkie) {
					e.player.Death -= OnPlayerDeath;
				}
			}
		}

		private void OnPlayerDeath(PlayerController p) {

			p.Death -= OnPlayerDeath;
			// Unsubscribing first handles each death once; only players trapped by then are
			// processed.
			if (!p.trapped) return;
			var particles = PoolManager.instantiate(killParticlesPrefab, true, "Everything");
			particles.transform.position = p.transform.position;

			AudioManager.Instance.Play(killSoundFx, 1, 0, 0, 1, p.transform.position);

			// Tenter de sauver la voix de la panique:
			var listener = p.GetComponentInChildren<AudioListener>();
			// Detaching the listener takes it out of the player hierarchy that is released to the
			// pool below.
			if (listener != null) {
				listener.transform.SetParent(null);
				listener.transform.position = p.transform.position;
			}

			if (p.character != PlayerController.Character.Slime) {
				EventsManager.TriggerEvent("EnemyKilledBySaw");
				GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_KILL_ENEMY_ON_SAW);

			}
			PoolManager.release(p.gameObject, "Everything");
		}
	}
}
