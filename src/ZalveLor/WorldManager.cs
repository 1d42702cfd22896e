/*
 * Coordinates level transitions and level start-up. The load methods share one guard flag: each
 * one refuses to run while a load is in progress. Otherwise it blocks the pause menu, fades the
 * screen to a colour, saves the player's coins and bottles along with the next spawn point and
 * level names, then loads the scene, raising LevelLoadingStarted before this work and
 * LevelLoadingEnded after it. On enable, a coroutine freezes time and player input, may preload
 * spawn waves, fades in, and restores time through a separate realtime coroutine before briefly
 * showing the moves hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalveLor.SaveGame;
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor {

    public class WorldManager : Singleton<WorldManager> {

        /// <summary>
        /// Payload for the loading events; nextLevel is null when loading by scene name, and
        /// progress is not set anywhere in this class.
        /// </summary>
        public class LevelLoadingEventArgs : EventArgs {
            public Level nextLevel;
            public string spawnPoint;
            public float progress;
        }
        
        #region Singleton
        /// <summary>
        /// Reads and writes the field stored in the Singleton base, cast to WorldManager.
        /// </summary>
        public static WorldManager Instance {
            get { return (WorldManager) Singleton<WorldManager>.mInstance; }
            private set { Singleton<WorldManager>.mInstance = (WorldManager) value; }
        }
        #endregion

        public Level startLevel;
        public string startSpawnPoint;
        public float fadeBlackTime;
        public float preloadFadeBlackTime;
        public string loadSceneName;
        
        /// <summary>
        /// Cleared at the start of each async load; the preload coroutines add each operation they
        /// start.
        /// </summary>
        private List<AsyncOperation> _loadingOperations;
        public AsyncOperation PauseMenuLoader { get; private set; }
        /// <summary>
        /// Unity's async scene progress stops at 0.9 while activation is held back, so reaching
        /// this value means the scene data is loaded.
        /// </summary>
        private const float MaxProgress = 0.9f;
        private bool _firstSceneLoaded;
        /// <summary>
        /// False while a load runs; it is set back to true only when a load finishes, and load
        /// requests made in between are ignored.
        /// </summary>
        private bool _canLoadLevel = true;

        public event EventHandler<LevelLoadingEventArgs> LevelLoadingStarted;
        public event EventHandler<LevelLoadingEventArgs> LevelLoadingEnded;
        public event EventHandler<LevelLoadingEventArgs> LevelLodingInProgress;

        private PlayersManager _pm;
        /// <summary>
        /// Spawn point used when the requested one is empty or only whitespace.
        /// </summary>
        private const string DefaultSpawnPointName = "Default";
        private ScreenFader _sf;
        private ZenroNix.UI.UIManager _uiManager;
        private GameObject _showMovesText;

        private void Awake() {
            _loadingOperations = new List<AsyncOperation>();

            // The hint is hidden here and shown for four seconds once DoOnEnable finishes its
            // fade-in.
            _showMovesText = GameObject.FindGameObjectWithTag(Tags.ShowMovesText);
            if (_showMovesText != null) {
                _showMovesText.SetActive(false);
            }
        }

        private void OnEnable() {
            // These lookups run on every enable, before DoOnEnable uses _pm.
            _pm = FindObjectOfType<PlayersManager>();
            _sf = FindObjectOfType<ScreenFader>();
            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
            
            StartCoroutine(DoOnEnable());
        }

        /// <summary>
        /// Waits in real time because game time is frozen at this point; a scaled wait would not
        /// advance while timeScale is 0. Time and player input are then restored together.
        /// </summary>
        private IEnumerator DoResetTimeScale(float time) {
            yield return new WaitForSecondsRealtime(time);
            Time.timeScale = 1f;
            
            _pm.EnablePlayersInput(true);
        }
        
        /// <summary>
        /// Skips the first level on the first run and the loading scene. Otherwise it waits 0.3 s
        /// of real time, freezes input and time, preloads waves for most levels, then fades in
        /// while DoResetTimeScale unfreezes time after the same black time.
        /// </summary>
        private IEnumerator DoOnEnable() {
            
            // Don't enable anything but run
            // if it's first time the game starts
            // or the first playable level is completed for the first time
            if (Utilities.IsFirstRun() && Utilities.IsFirstLevel()) {
                yield break;
            }

            var currLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            
            if (currLevel == Scenes.LevelLoading_Game) {
                yield break;
            }
            
            yield return new WaitForSecondsRealtime(0.3f);
            
            _pm.EnablePlayersInput(false);
            
            // Stop game time & player's actions
            Time.timeScale = 0f;
            
            // Preload all entities in level
            if (currLevel != Scenes.Sewers_Game 
                && currLevel != Scenes.Crossroad_Game 
                && currLevel != Scenes.VivianShack_Game 
                && currLevel != Scenes.TrainCrash_Game
                && !currLevel.ToLower().Contains("test")) {
                
                // Preloading happens while time is stopped. The four named scenes and any scene
                // whose name contains "test" skip it and use fadeBlackTime instead.
                PreloadLevelEntities();
                
                // Started rather than awaited, so the time reset counts down alongside the fade;
                // both use the same black time.
                StartCoroutine(DoResetTimeScale(preloadFadeBlackTime));
            
                yield return Fader.FadeToTransparent(.5f, true, preloadFadeBlackTime);    
            } else {
                
                StartCoroutine(DoResetTimeScale(fadeBlackTime));                
                yield return Fader.FadeToTransparent(.5f, true, fadeBlackTime);
                
            }
            
            if (_showMovesText != null) {
                _showMovesText.SetActive(true);
                StartCoroutine(LateDisableMovesHint(_showMovesText));
            }
        }

        private IEnumerator LateDisableMovesHint(GameObject hint) {
            yield return new WaitForSecondsRealtime(4f);
            // Unity's null check is false for a destroyed object, so a hint removed during the
            // wait is skipped.
            if (hint != null)
                hint.SetActive(false);
        }

        private IEnumerator DisableInputOnLevelStart() {
            _pm.EnablePlayersInput(false);
            // Uses scaled time, so the 0.8 s wait does not advance while timeScale is 0.
            yield return new WaitForSeconds(0.8f);
            _pm.EnablePlayersInput(true);
        }
      
        private void PreloadLevelEntities() {
            var waves = FindObjectsOfType<SpawnWavesManager>();
            foreach (var wave in waves) {
                wave.PreloadAllWaves(0f, 420);
            }
        }

        private void Start() {
            // The bg loading priority of the game is set to the lowest
            Application.backgroundLoadingPriority = ThreadPriority.Low;
        }

        private void LoadFirstLevel() {
            LoadLevelAsync(startLevel, startSpawnPoint);
        }

        /// <summary>
        /// Entry point for a Level asset. It returns at once while another load runs; otherwise it
        /// sets PreventPauseMenuLoading, pushes onto PreventPauseMenuStack, takes the guard and
        /// starts the fade-and-load coroutine.
        /// </summary>
        public void LoadLevelAsync(Level level, string spawnPoint, float screenFadeInTime = 0.3f, bool skipLoadingScene = false, bool keepPitchUnchanged = true) {
            if (!_canLoadLevel) return;

            if (_uiManager != null) {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }

            _canLoadLevel = false;

            _loadingOperations.Clear();
            
            StartCoroutine(DoLoadLevelAsync(level, spawnPoint, screenFadeInTime, skipLoadingScene, keepPitchUnchanged));
        }

        private IEnumerator DoLoadLevelAsync(Level level, string spawnPoint, float screenFadeInTime = 0.3f, bool skipLoadingScene = false, bool keepPitchUnchanged = true) {

            // Raised before the fade begins, while the screen is still visible.
            LevelLoadingStarted?.Invoke(this, new LevelLoadingEventArgs {nextLevel = level});

            if (!keepPitchUnchanged) {
                AudioManager.Instance.FadeOutMusicPitch(screenFadeInTime);
            }

            // Waits slightly longer than the requested fade, so 0.3 gives 0.4 s, before any saving
            // or scene loading.
            yield return Fader.FadeToColor(screenFadeInTime + 0.1f);

            // A blank or whitespace name such as "  " becomes "Default"; the log and the end event
            // below still receive the raw spawnPoint.
            string finalSp = spawnPoint.Trim() == string.Empty ? DefaultSpawnPointName : spawnPoint;
            
            // Save Rhino's data and loading screen variables
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Coins, _pm.MainPlayer.Coins);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Bottles_Empty, _pm.MainPlayer.HealCtrl.EmptyBottles);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Bottles_Full, _pm.MainPlayer.HealCtrl.FullBottles);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_SpawnPoint, finalSp);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_Level_Name, level.GetLocalizedDisplayName());
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Last_Scene_Name, level.sceneName);

            Logger.Log(Channel.Dialogue, Priority.Low, LogTag + "Next spawn: " + spawnPoint);

            // The callback runs only after the scene operation in PreloadLevelAsyncAndSwitch has
            // finished. It makes the level's scene active, raises LevelLoadingEnded, fades back in
            // and releases the guard.
            PreloadLevel(level.sceneName, LoadSceneMode.Single, () => {

                var loadedScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(level.sceneName);
                UnityEngine.SceneManagement.SceneManager.SetActiveScene(loadedScene);
                _firstSceneLoaded = true;

                LevelLoadingEnded?.Invoke(this, new LevelLoadingEventArgs {nextLevel = level, spawnPoint = spawnPoint});

                Fader.FadeToTransparent(.3f, false, 0);
                // Releasing the guard last lets the next load through only after the scene is
                // active and LevelLoadingEnded has been raised.
                _canLoadLevel = true;

            }, skipLoadingScene);
        }

        /// <summary>
        /// Same flow as the Level overload, but it takes a scene name and a display name directly;
        /// nextLevel is null in both events.
        /// </summary>
        public void LoadLevelAsync(string levelName, string spawnPoint, string levelDisplayName = "", float screenFadeInTime = 0.3f, bool skipLoadingScene = false, bool keepPitchUnchanged = true) {
            
            if (!_canLoadLevel) return;
            
            if (_uiManager != null) {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }

            _canLoadLevel = false;
            
            _loadingOperations.Clear();
            
            StartCoroutine(DoLoadLevelAsync(levelName, spawnPoint, levelDisplayName, screenFadeInTime, skipLoadingScene, keepPitchUnchanged));
        }

        private IEnumerator DoLoadLevelAsync(string levelName, string spawnPoint, string levelDisplayName = "", float screenFadeInTime = 0.3f, bool skipLoadingScene = false, bool keepPitchUnchanged = true) {
            
            LevelLoadingStarted?.Invoke(this, new LevelLoadingEventArgs { nextLevel = null });

            if (!keepPitchUnchanged) {
                AudioManager.Instance.FadeOutMusicPitch(screenFadeInTime);
            }

            yield return Fader.FadeToColor(screenFadeInTime + 0.1f);

            string finalSp = spawnPoint.Trim() == string.Empty ? DefaultSpawnPointName : spawnPoint;

            // Save Rhino's data and loading screen variables
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Coins, _pm.MainPlayer.Coins);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Bottles_Empty, _pm.MainPlayer.HealCtrl.EmptyBottles);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Bottles_Full, _pm.MainPlayer.HealCtrl.FullBottles);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_SpawnPoint, finalSp);
            // Saved as given, so an empty display name is stored when none is passed.
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_Level_Name, levelDisplayName);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Last_Scene_Name, levelName);

            Logger.Log(Channel.Dialogue, Priority.Low, LogTag + "Next spawn: " + spawnPoint);
            
            PreloadLevel(levelName, LoadSceneMode.Single, () => {

                var loadedScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(levelName);
                UnityEngine.SceneManagement.SceneManager.SetActiveScene(loadedScene);
                _firstSceneLoaded = true;

                LevelLoadingEnded?.Invoke(this, new LevelLoadingEventArgs { nextLevel = null, spawnPoint = spawnPoint});

                Fader.FadeToTransparent(.3f, false, 0);
                _canLoadLevel = true;

            }, skipLoadingScene);
        }

        /// <summary>
        /// Synchronous variant. It normalises the spawn point before starting the coroutine, so a
        /// blank name is already saved as "Default".
        /// </summary>
        public void LoadLevel(Level level, string spawnPoint, float screenFadeInTime = 0.3f) {
            
            if (!_canLoadLevel) return;
            
            if (_uiManager != null) {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }

            _canLoadLevel = false;
            
            string finalSp = spawnPoint.Trim() == string.Empty ? DefaultSpawnPointName : spawnPoint;
            StartCoroutine(DoLoadLevel(level, finalSp, screenFadeInTime));
        }
        
        private IEnumerator DoLoadLevel(Level level, string spawnPoint, float screenFadeInTime) {
            
            LevelLoadingStarted?.Invoke(this, new LevelLoadingEventArgs { nextLevel = level});
            
            // Save Rhino's data and loading screen variables
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Coins, _pm.MainPlayer.Coins);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Bottles_Empty, _pm.MainPlayer.HealCtrl.EmptyBottles);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Bottles_Full, _pm.MainPlayer.HealCtrl.FullBottles);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_SpawnPoint, spawnPoint);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_Level_Name, level.GetLocalizedDisplayName());
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Last_Scene_Name, level.sceneName);
            
            // Unlike the async loads, this one always fades the music pitch.
            AudioManager.Instance.FadeOutMusicPitch(screenFadeInTime);

            yield return Fader.FadeToColor(screenFadeInTime + 0.1f, true);

            // LoadScene completes on the next frame, so the end event and the guard release happen
            // before the new scene is running.
            UnityEngine.SceneManagement.SceneManager.LoadScene(level.sceneName);
            _firstSceneLoaded = true;
            
            LevelLoadingEnded?.Invoke(this, new LevelLoadingEventArgs { nextLevel = level });
            _canLoadLevel = true;
        }

        /// <summary>
        /// Blocks the pause menu again, so an async level load pushes a second entry onto
        /// PreventPauseMenuStack.
        /// </summary>
        public void PreloadLevel(string levelName, LoadSceneMode loadMode, System.Action onLevelPreloadingComplete = null, bool skipLoadingScene = false) {
            if (_uiManager != null) {
                _uiManager.PreventPauseMenuLoading = true;
                _uiManager.PreventPauseMenuStack.Push(true);
            }
            StartCoroutine(PreloadLevelAsyncAndSwitch(levelName, loadMode, onLevelPreloadingComplete, skipLoadingScene));
        }
        
        private IEnumerator PreloadLevelAsync(string levelName, LoadSceneMode loadMode, System.Action onLevelLoadingCompleted = null) {
            var operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName, loadMode);
            // Holding activation keeps progress at 0.9 and isDone false. Once progress reaches
            // MaxProgress, the callback is called on every frame.
            operation.allowSceneActivation = false;

            _loadingOperations.Add(operation);

            while (!operation.isDone) {
                if (operation.progress >= MaxProgress && onLevelLoadingCompleted != null) {
                    onLevelLoadingCompleted();
                }
                yield return null;
            }
        }
        
        private IEnumerator PreloadLevelAsyncAndSwitch(string levelName, LoadSceneMode loadMode, System.Action onLevelPreloadingComplete, bool skipLoadingScene = false) {
            
            // Records the real target before loading, since the scene actually loaded may be the
            // loading scene instead.
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_Level_Preload, levelName);
            
            // Loads the target directly only when skipLoadingScene is set; otherwise it loads
            // loadSceneName.
            var operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(skipLoadingScene ? levelName : loadSceneName, loadMode);
            operation.allowSceneActivation = true;

            _loadingOperations.Add(operation);

            while (!operation.isDone) {
                // Yielding the bool only waits one frame per pass through the loop.
                yield return operation.isDone;
            }

            // Invoked after isDone, that is, after the loaded scene has been activated.
            onLevelPreloadingComplete?.Invoke();
        }

        /// <summary>
        /// Loads MainScene and then UI_Game additively; the second load starts only after the first
        /// has finished.
        /// </summary>
        private IEnumerator LoadAdditionalScenes() {
            var mainOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive);
            mainOp.allowSceneActivation = true;

            while (!mainOp.isDone) {
                yield return mainOp.isDone;
                Debug.Log(LogTag + "Main scene loaded successfully");
            }

            var uiOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("UI_Game", LoadSceneMode.Additive);
            uiOp.allowSceneActivation = true;

            while (!uiOp.isDone) {
                yield return uiOp.isDone;
                Debug.Log(LogTag + "UI scene loaded successfully");
            }
        }

        private IEnumerator TryLoadAdditionalScenes() {
            var uiOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("UI_Game", LoadSceneMode.Additive);
            uiOp.allowSceneActivation = true;

            while (!uiOp.isDone) {
                yield return uiOp.isDone;
                Debug.Log(LogTag + "UI scene loaded successfully");
            }

            // Waits for the end of the frame after UI_Game has finished loading, then returns.
            yield return new WaitForEndOfFrame();
        }
    }

}
