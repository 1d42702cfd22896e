/*
 * Turns a PlayerSensor trigger into a level change when the Rhino character enters. Flags pick
 * how: load at once, arm a sprite prompt that Player1 answers with Punch, or open the
 * InfoMessageBoxCtrl confirmation with player input disabled. DoLoadScene either reloads or
 * relocates within the active scene, or loads the target level through WorldManager.
 * usesInteractivePrompt makes the sensor callbacks do nothing, leaving DoLoadScene to other
 * callers.
 */
using ZalveLor.Sensors;
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor {
	[RequireComponent( typeof( PlayerSensor ) )]
	public class LevelPortalCtrl : BaseBehaviour {

		// Public
		public Level level;
		public bool async;
		public string spawnPointId;
		public bool reloadIfSameLevel = false;
		public bool loadWithoutAsking = false;
		public bool promptBeforeMessage = false;
		public GameObject promptSprite;
		public bool usesInteractivePrompt = false;
		public bool skipLoadingScene = false;
		public bool showDoubleButtonPrompt = false;

		// Private
		PlayerSensor _sensor;
		InfoMessageBoxCtrl _info;
		PlayersManager _pm;
		WorldManager _wm;
		bool _canGetPromptInput;

		void Awake() {
			_sensor = GetComponent<PlayerSensor>();
			_info = FindObjectOfType<InfoMessageBoxCtrl>();
			_pm = FindObjectOfType<PlayersManager>();
			_wm = FindObjectOfType<WorldManager>();

			if( promptBeforeMessage ) {
				// Hidden at start so the prompt only shows while Rhino stands in the portal;
				// promptSprite must be set whenever this flag is on.
				promptSprite.GetComponent<SpriteRenderer>().enabled = false;
			}
		}

		void OnEnable() {
			_sensor.PlayerFound += OnPlayerFound;
			_sensor.PlayerLost += OnPlayerLost;
		}

		void OnDisable() {
			_sensor.PlayerFound -= OnPlayerFound;
			_sensor.PlayerLost -= OnPlayerLost;
		}

		void Update() {
			if( _canGetPromptInput ) {
				bool doubleButtonInput = InputManager.GetInputDown( InputManager.InputSource.Player1, InputManager.InputAction.Punch );
				if( doubleButtonInput ) {
					_canGetPromptInput = false;
					promptSprite.GetComponent<SpriteRenderer>().enabled = false;
					// Input stays off until the box resolves; DoNotLoadScene turns it back on.
					_pm.EnablePlayersInput( false );
					_info.Show( "Leave this area?", DoLoadScene, DoNotLoadScene );
				}
			}
		}

		void OnDrawGizmos() {
			var srPos = new Vector3( transform.position.x, transform.position.y + 1.0f, transform.position.z );
			Gizmos.DrawIcon( srPos, "portal_icon.tiff", true );
		}

		void OnPlayerFound( object sender, PlayerSensorEventArgs e ) {
			if( usesInteractivePrompt ) return;

			if( e.player.character == PlayerController.Character.Rhino ) {
				// The flags are checked in order: loadWithoutAsking, then promptBeforeMessage,
				// then showDoubleButtonPrompt, and otherwise an immediate load.
				if( loadWithoutAsking ) {
					DoLoadScene();
				}
				else if( promptBeforeMessage ) {
					promptSprite.GetComponent<SpriteRenderer>().enabled = true;
					_canGetPromptInput = true;
				}
				else if( showDoubleButtonPrompt ) {
					_pm.EnablePlayersInput( false );
					_info.Show( "Leave this area?", DoLoadScene, DoNotLoadScene );
				}
				else {
					DoLoadScene();
				}
			}
		}

		void OnPlayerLost( object sender, PlayerSensorEventArgs e ) {
			if( usesInteractivePrompt ) return;

			// Leaving disarms the prompt for any character.
			if( promptBeforeMessage ) {
				promptSprite.GetComponent<SpriteRenderer>().enabled = false;
				_canGetPromptInput = false;
			}
		}

		public void DoLoadScene() {
			// Saved before every path, including the same-scene spawn move.
			SaveGameManager.SaveIdentifier( SaveGameIdentifier.G_Keep_Pitch_Unchanged, true );

			// In the same scene, reloadIfSameLevel reloads asynchronously regardless of the async
			// flag; otherwise the player is only moved to spawnPointId.
			if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == level.sceneName ) {
				if( reloadIfSameLevel ) {
					_wm.LoadLevelAsync( level, spawnPointId, 0.3f, skipLoadingScene );
				}
				else {
					_pm.SetSpawnPoint( spawnPointId );
				}
				return;
			}

			if( async ) {
				_wm.LoadLevelAsync( level, spawnPointId, 0.3f, skipLoadingScene );
			}
			else {
				_wm.LoadLevel( level, spawnPointId );
			}
		}

		void DoNotLoadScene() {
			_pm.EnablePlayersInput( true );
		}
	}
}
