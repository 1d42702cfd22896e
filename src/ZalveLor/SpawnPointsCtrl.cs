/*
 * Finds a child spawn point by id, ignoring case and surrounding spaces, among the children
 * present at Awake.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ZalveLor {
	public class SpawnPointsCtrl : BaseBehaviour {

		// Private
		SpawnPointCtrl[] _spawnPoints;

		void Awake() {
			_spawnPoints = GetComponentsInChildren<SpawnPointCtrl>();
		}

		public SpawnPointCtrl GetSpawnPoint( string id ) {
			Debug.Log( LogTag + "Spawn points: " + _spawnPoints.Length );

			foreach( SpawnPointCtrl sp in _spawnPoints ) {
				// " Cave " matches "cave"; the first match wins, and the result is null if none
				// matches.
				if( sp.id.ToLower().Trim() == id.ToLower().Trim() ) {
					return sp;
				}
			}
			return null;
		}
	}
}
