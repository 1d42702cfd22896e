/*
 * Manages the player characters in a scene. It finds the main player and places it at a saved
 * spawn point on enable and after each level load. It also runs death, respawn and a timed
 * second-player mode. On enable it subscribes to WorldManager's LevelLoadingEnded and the main
 * player's Death. A death blocks the pause menu and switches to a death post-processing profile.
 * After respawnTime of real time, it reloads the current level at the last checkpoint and then
 * raises PlayerRespawned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

namespace ZalveLor {
    public class PlayersManager : BaseBehaviour {
        /// <summary>
        /// StartSplitPersonality and StopSplitPersonality switch CurrentPlayMode between
        /// SinglePlayer and SplitPersonality. TwoPlayers only appears in their early-return guards.
        /// </summary>
        public enum PlayMode {
            SinglePlayer,
            TwoPlayers,
            SplitPersonality
        }

        public class PlayerSpawnEventArgs : EventArgs {
            public PlayerController player;
        }

        public event EventHandler<PlayerSpawnEventArgs> PlayerRespawned;

        public GameObject otherPlayerPrefab;
        public CharacterDefinition mainPlayerDefinition;
        public CharacterDefinition secondPlayerDefinition;
        public PostProcessingProfile deathProfile;
        public bool allowPtpReaction;
        private int _playersInGame;
        private WorldManager _wm;
        private CheckpointsManager _cm;
        private bool _awoken;
        private ZenroNix.UI.UIManager _uiManager;
        public float splitPersonalityDuration = 5.0f;
        public float respawnTime = 3.0f;

        public static PlayersManager Instance { get; private set; }
        public bool CanSpawnSecondPlayer { get; set; }
        public PlayerController MainPlayer { get; private set; }
        public PlayerController SecondPlayer { get; private set; }
        public PlayMode CurrentPlayMode { get; private set; }

        /// <summary>
        /// Instance is claimed here and again in OnLevelLoadingEnded, so the manager that handled
        /// the latest level load is the one exposed.
        /// </summary>
        void Awake() {
            if (!_awoken) {
                _awoken = true;
                Instance = this;
            }
        }

        void OnEnable() {
            // Resolves MainPlayer first, because SetSpawnPoint and the Death subscription below
            // both use it.
            GetPlayers();
            string nextSpawnPoint = SaveGame.SaveGameManager.LoadIdentifier(SaveGame.SaveGameIdentifier.G_Next_SpawnPoint, "Default");
            // A null or empty next spawn point falls back to the saved last checkpoint name. Each
            // lookup passes "Default" as its default value.
            if (nextSpawnPoint == null)
                nextSpawnPoint = SaveGame.SaveGameManager.LoadIdentifier(SaveGame.SaveGameIdentifier.G_Last_Checkpoint_Name, "Default");
            else if (nextSpawnPoint == String.Empty)
                nextSpawnPoint = SaveGame.SaveGameManager.LoadIdentifier(SaveGame.SaveGameIdentifier.G_Last_Checkpoint_Name, "Default");
            SetSpawnPoint(nextSpawnPoint);
            
            _wm = FindObjectOfType<WorldManager>();
            _cm = FindObjectOfType<CheckpointsManager>();
            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
            
            _wm.LevelLoadingEnded += OnLevelLoadingEnded;
            MainPlayer.Death += OnMainPlayerDeath;
        }
        
        void OnDisable() {
            _wm.LevelLoadingEnded -= OnLevelLoadingEnded;
        }

        void Start() {
            CurrentPlayMode = PlayMode.SinglePlayer;
        }

        /// <summary>
        /// After a level finishes loading, finds the main player again and moves it to the saved
        /// next spawn point. Unlike OnEnable, a null or empty value is passed on as is.
        /// </summary>
        void OnLevelLoadingEnded(object sender, WorldManager.LevelLoadingEventArgs e) {
            if (debug) Debug.Log("World Manager has finished loading " + e.nextLevel.sceneName);
            Instance = this;
            GetPlayers();
            string nextSpawnPoint = SaveGame.SaveGameManager.LoadIdentifier(SaveGame.SaveGameIdentifier.G_Next_SpawnPoint, "Default");
            SetSpawnPoint(nextSpawnPoint);
        }

        void GetPlayers() {
            MainPlayer = Utilities.GetPlayableCharacterByIndex(Utilities.PlayerIndexes.PlayerOne);
        }

        /// <summary>
        /// Looks the name up in the scene's SpawnPointsCtrl, then moves MainPlayer to that point's
        /// transform and sets its facing. If the scene has no controller or the name has no match,
        /// the player stays where it is and only a debug log is written.
        /// </summary>
        public void SetSpawnPoint(string spawnPoint) {
            SpawnPointsCtrl sPC = FindObjectOfType<SpawnPointsCtrl>();
            if (sPC == null) {
                if (debug) Debug.Log(LogTag + "No SpawnPointsCtrl is not in the scene");
                return;
            }

            SpawnPointCtrl result = sPC.GetSpawnPoint(spawnPoint);
            if (result != null) {
                MainPlayer.SetPosition(result.transform);
                MainPlayer.facingRight = result.playerFacingRightOnSpawn;
            }
            else {
                if (debug) Debug.LogError("Spawn point" + spawnPoint + " was null, player spawned in last available position");
            }
        }

        /// <summary>
        /// Spawns a pooled otherPlayerPrefab as player 2, 1.3 units along z from the main player,
        /// with life equal to MainPlayer.maxLife. It schedules the copy's removal after
        /// splitPersonalityDuration seconds. It returns early while a second-player mode is active,
        /// so repeated calls do not stack copies or timers.
        /// </summary>
        public void StartSplitPersonality() {
            if (CurrentPlayMode == PlayMode.TwoPlayers || CurrentPlayMode == PlayMode.SplitPersonality) return;
            
            GameObject player = PoolManager.instantiate(otherPlayerPrefab, true);
            SecondPlayer = player.GetComponent<PlayerController>();
            PlayableCharacterCtrl spc = SecondPlayer.GetComponentInChildren<PlayableCharacterCtrl>();
            spc.id = 1;
            InputController inputCtrl = SecondPlayer.GetComponentInChildren<InputController>();
            inputCtrl.inputSource = InputManager.InputSource.Player2;
            SecondPlayer.playerID = 1;
            SecondPlayer.characterDefinition = secondPlayerDefinition;
            SecondPlayer.character = PlayerController.Character.Rhino;
            SecondPlayer.life = MainPlayer.maxLife;
            SecondPlayer.FsmCtrl.CurrFsm = SecondPlayer.reactionsFsm;
            SecondPlayer.gameObject.SetActive(true);
            SecondPlayer.transform.position = new Vector3(MainPlayer.transform.position.x, MainPlayer.transform.position.y,
                MainPlayer.transform.position.z + 1.3f);
            PlayerPrefs.SetInt("game_players", 2);
            CurrentPlayMode = PlayMode.SplitPersonality;
            StartCoroutine(WaitAndRemoveSecondPlayer());
        }

        /// <summary>
        /// Acts only in SplitPersonality mode. It sends the end event to the copy's actions FSM,
        /// kills and deactivates it, clears SecondPlayer and returns to SinglePlayer. After a
        /// direct call, the later timer call stops at the guard.
        /// </summary>
        public void StopSplitPersonality() {
            if (CurrentPlayMode == PlayMode.SinglePlayer || CurrentPlayMode == PlayMode.TwoPlayers) return;
            SecondPlayer.actionsFsm.Fsm.Event("G_SPLIT_PERSONALITY_END");
            SecondPlayer.Die();
            SecondPlayer.gameObject.SetActive(false);
            SecondPlayer = null;
            PlayerPrefs.SetInt("game_players", 1);
            CurrentPlayMode = PlayMode.SinglePlayer;
        }

        public int GetPlayersInGame() {
            return SecondPlayer != null ? 2 : 1;
        }

        private IEnumerator WaitAndRemoveSecondPlayer() {
            yield return new WaitForSeconds(splitPersonalityDuration);
            StopSplitPersonality();
        }

        public void EnablePlayersInput(bool enable) {
            var inputControllers = FindObjectsOfType<InputController>();
            foreach (InputController ic in inputControllers) {
                if (debug) Logger.Log(Channel.General, Priority.Medium, LogTag + "Enabling input for " + ic.gameObject.name + ": " + enable);
                ic.CanGetInput = enable;
            }
        }

        /// <summary>
        /// True only when every InputController found accepts input. When none are found, 0 equals
        /// 0 and the result is true.
        /// </summary>
        public bool PlayersInputEnabled() {
            int trues = 0;
            var inputControllers = FindObjectsOfType<InputController>();
            foreach (InputController ic in inputControllers) {
                if (ic.CanGetInput) trues++;
            }

            return trues == inputControllers.Length;
        }

        public void EnablePlayers(bool enable) {
            if (MainPlayer != null) MainPlayer.Enable(enable);
            if (SecondPlayer != null) SecondPlayer.Enable(enable);
        }

        /// <summary>
        /// True only when both players exist and both are enabled, so it returns false when there
        /// is no SecondPlayer.
        /// </summary>
        public bool PlayersEnabled() {
            if (MainPlayer != null && SecondPlayer != null) {
                return MainPlayer.IsEnabled && SecondPlayer.IsEnabled;
            }

            return false;
        }

        /// <summary>
        /// Pushes onto the pause-prevention stack and also sets the flag, before the respawn
        /// starts.
        /// </summary>
        void OnMainPlayerDeath(PlayerController obj) {
            if (_uiManager != null) {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }
            Respawn();
        }

        public void Respawn() {
            // A full respawn is flagged only when a last checkpoint exists and is marked
            // fullReload.
            bool fullRespawn = (_cm != null && _cm.LastCheckpoint != null && _cm.LastCheckpoint.fullReload);
            
            PostProcessingManager.Instance.ChangeProfile(deathProfile, 0.3f, respawnTime, true);
            StartCoroutine(DoRespawn(fullRespawn));
        }
        
        private IEnumerator DoRespawn(bool fullRespawn) {
            // Waits in real time, so a slowed or zero time scale does not stretch the delay. Slow
            // motion is then switched off.
            yield return new WaitForSecondsRealtime(respawnTime);
            SlowMotionManager.Instance.Disable();
            string nextLevelName =
                SaveGame.SaveGameManager.LoadIdentifier(SaveGame.SaveGameIdentifier.G_Next_Level_Name, String.Empty);
            string currentLevelName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            SoundtrackManager soundtrackManager = FindObjectOfType<SoundtrackManager>();
            SaveGame.SaveGameManager.SaveStringIdentifier(Utilities.GetSongTimestampSaveId(),
                soundtrackManager.AudioSource.time);
            // Only the Sewers_Game scene keeps its music pitch on reload. That choice goes to
            // LoadLevelAsync, while the saved G_Keep_Pitch_Unchanged flag is reset to false.
            bool keepMusicPitch = currentLevelName == Scenes.Sewers_Game;
            SaveGame.SaveGameManager.SaveIdentifier(SaveGame.SaveGameIdentifier.G_Keep_Pitch_Unchanged, false);
            SaveGame.SaveGameManager.SaveIdentifier(SaveGame.SaveGameIdentifier.G_Level_Loaded_Because_Of_Player_Death, true);
            string id;
            // The checkpoint id is "Default" when there is no checkpoints manager or no last
            // checkpoint.
            if (_cm == null)
                id = "Default";
            else if (_cm.LastCheckpoint == null)
                id = "Default";
            else
                id = _cm.LastCheckpoint.id;
            WorldManager.Instance.LoadLevelAsync(currentLevelName, id,
                nextLevelName, 0.3f, skipLoadingScene: false, keepPitchUnchanged: keepMusicPitch);
            // The player respawns and the event fires right after the asynchronous load is
            // requested, not after the load finishes.
            MainPlayer.Respawn();
            PlayerRespawned?.Invoke(this, new PlayerSpawnEventArgs() {player = MainPlayer});
        }
    }
}
