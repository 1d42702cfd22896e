/*
 * Checkpoint: when the Rhino character enters its PlayerSensor, it re-raises PlayerFound with the
 * same player. It then saves the player's life, saves its id as both the last checkpoint and the
 * next spawn point, and saves the soundtrack's playback time. Every entry saves again.
 */
using System;
using ZalveLor.SaveGame;
using UnityEngine;

using ZalveLor.Sensors;

namespace ZalveLor {
	[RequireComponent( typeof( PlayerSensor ) )]
	public class SpawnPointCtrl : BaseBehaviour {

		// Public
		public event EventHandler<PlayerSensorEventArgs> PlayerFound;

		public bool Used { get; private set; }

		public string id;
		public bool fullReload;
		public bool playerFacingRightOnSpawn;

		// Private
		PlayerSensor _sensor;
		SoundtrackManager _stm;

		void Awake() {
			_sensor = GetComponent<PlayerSensor>();
			_stm = FindObjectOfType<SoundtrackManager>();
		}

		void OnEnable() {
			_sensor.PlayerFound += OnPlayerFound;
		}

		void OnDisable() {
			_sensor.PlayerFound -= OnPlayerFound;
		}

		void OnPlayerFound( object sender, PlayerSensorEventArgs e ) {
			if( e.player.character == PlayerController.Character.Rhino ) {
				// Listeners run before the save calls below.
				PlayerFound?.Invoke( this, new PlayerSensorEventArgs() { player = e.player } );

				SaveGameManager.SaveIdentifier( SaveGameIdentifier.G_Rhino_Hp, e.player.life );

				SaveGameManager.SaveIdentifier( SaveGameIdentifier.G_Last_Checkpoint_Name, id );
				SaveGameManager.SaveIdentifier( SaveGameIdentifier.G_Next_SpawnPoint, id );
				// Requires a SoundtrackManager in the scene, found in Awake.
				SaveGameManager.SaveStringIdentifier( Utilities.GetSongTimestampSaveId(), _stm.AudioSource.time );

				if( debug ) Debug.Log( LogTag + "Last spawnpoint updated: " + id );
			}
		}

		void OnDrawGizmos() {
			var srPos = new Vector3( transform.position.x, transform.position.y + 1.0f, transform.position.z );
			Gizmos.DrawIcon( srPos, "spawn_icon.tiff", true );
		}
	}
}
