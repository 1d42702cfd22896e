/*
 * Runs an arena encounter as an ordered list of enemy waves set up in the inspector. A start
 * sensor, or Start itself when no sensor is set, calls Begin, which applies the first wave's setup
 * and spawns its elements. Spawned controllers are tracked in CurrentPlayers, and their Death
 * events reach OnPlayerDeath, which launches StartNextWave once the wave is cleared or its
 * win-condition enemy dies; an FSM-state win condition is instead caught by Update after a
 * state-change callback raises a flag. StartNextWave applies the finished wave's end actions, then
 * loads a scene, finishes the sequence, or sets up and spawns the next wave. An optional timer can
 * cut everything short through StopWave, and enemies come from named pools that
 * PreloadWaveElements fills ahead of time.
 */
namespace ZalveLor {
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using PathologicalGames;
    using Sensors;
    using Rewired;
    using SaveGame;

    public class SpawnWavesManager : BaseBehaviour {

        [Header ("Data Asset")]
        public SpawnWaveData waveData;

        [Header ("Waves")]
        public SpawnWave[] waves;

        /// <summary>
        /// When a player enters this sensor, every wave is preloaded, but only if no preload has
        /// happened yet.
        /// </summary>
        public PlayerSensor preloadElementsSensor;

        [Header ("Other")]

        public PlayerSensor startWaveSensor;

        /// <summary>
        /// Read only by ArenaIsEmpty, GetSensedPlayersCount and CheckAlivePlayers, which expect it
        /// to be assigned.
        /// </summary>
        public PlayerSensor arenaSensor;
        /// <summary>
        /// Suppresses the WaveEndedMessageCtrl message on both the normal finish and the forced
        /// stop.
        /// </summary>
        public bool hideWaveEndedMessage;

        /// <summary>
        /// With this set, a countdown of forceStopTime seconds starts when the wave at index
        /// forceStopWaveStart begins, or at Begin if that index is zero or less, and then runs
        /// StopWave; e.g. start 2 and time 30 stop everything 30 s after the third wave's setup
        /// begins, unless the waves finish first.
        /// </summary>
        public bool forceStopWavesAfterTime;
        public float forceStopTime;
        public int forceStopWaveStart;

        [Header ("Events")]
        public string startWavesPlayerEvent;

        [Header ("Safety Death Triggers")]
        public GameObject[] safetyDeathTriggers;

        [Header ("Save Game")]
        public SaveGameIdentifier[] saveIdentifiersEnd;

        /// <summary>
        /// WavesStarted fires once, after the first wave's start actions; WavesEnded fires when the
        /// last wave is cleared or StopWave runs.
        /// </summary>
        public event EventHandler WavesStarted;
        public event EventHandler WavesFirstEnemiesSpawned;
        public event EventHandler WavesEnded;

        /// <summary>
        /// _wavesStarted makes the start sensor trigger Begin only once; _wavesEnded makes any
        /// later StartNextWave exit immediately.
        /// </summary>
        bool _wavesStarted;
        bool _wavesEnded;

        /// <summary>
        /// Index into waves of the wave in play; it is also part of the pool name SpawnElement
        /// spawns from.
        /// </summary>
        public int CurrentWave { get; private set; }
        /// <summary>
        /// Set by SpawnElement for a single-instance element whose death ends the wave, together
        /// with the release settings below.
        /// </summary>
        PlayerController _currentWinConditionPlayer;
        bool _destroyPlayerIfWinCondition;
        float _currentWinConditionDestroyDelay;
        /// <summary>
        /// Raised by the PlayMaker state-change callback and cleared by Update once it has checked
        /// the watched controller; _toState keeps the last state passed in.
        /// </summary>
        bool _waitForState;
        HutongGames.PlayMaker.FsmState _toState;
        PlayerController _playerToWatchForStateChange;
        string _stateToWatch;

        /// <summary>
        /// Wave whose end settings StartNextWave applies; reassigned whenever a wave starts.
        /// </summary>
        SpawnWave _previousWave;
        /// <summary>
        /// Coroutine of the cutscene started by StartFirstWave; other flows wait for it before
        /// playing their own.
        /// </summary>
        Coroutine _cutscenePlayer;
        WorldManager _wm;
        PlayersManager _pm;
        SoundtrackManager _sm;
        WaveEndedMessageCtrl _wem;
        /// <summary>
        /// Controllers spawned for the current wave that have not died yet; replaced with a fresh
        /// list when a wave advances.
        /// </summary>
        public List<PlayerController> CurrentPlayers { get; private set; }

        /// <summary>
        /// Counts pools created by PreloadWaveElements and names the next one; zero means nothing
        /// has been preloaded yet.
        /// </summary>
        int _currentWavePreloadCount;
        WavesListeningManager _wlm;

        /// <summary>
        /// _waveStopperTimer is the countdown and _waveStopper the StopWave run it starts; both are
        /// cancelled if the waves finish normally first.
        /// </summary>
        Coroutine _waveStopper;
        Coroutine _waveStopperTimer;

        /// <summary>
        /// Gate forced into targetState at a wave's start or end through OpenDoorOverride or
        /// CloseDoorOverride.
        /// </summary>
        [Serializable]
        public class GateStateTrigger {
            public GateCtrl gate;
            public string gateName;
            public GateCtrl.BinaryPropState targetState;
        }

        /// <summary>
        /// One kind of enemy in a wave: quantity instances of prefab, each placed at a random spawn
        /// point or handed to a random spawner.
        /// </summary>
        [Serializable]
        public class SpawnWaveElement {
            [Header ("Basics")]
            public GameObject prefab;
            /// <summary>
            /// With 0 the spawn loop never runs, so elementSpawned stays false and
            /// HasSpawnedEveryElement is never true for that wave.
            /// </summary>
            public int quantity;
            public EnemyVersion spawnVersion;
            /// <summary>
            /// Seconds of real time before the first instance, so it counts down regardless of
            /// Time.timeScale.
            /// </summary>
            public float spawnDelay;
            public Transform[] availableSpawnPoints;
            /// <summary>
            /// True uses availableSpawners and passes startEvent to the spawner; false uses
            /// availableSpawnPoints and sends startEvent from SpawnElement.
            /// </summary>
            public bool useSpawners;
            public SlimeSpawnerCtrl[] availableSpawners;
            public string[] availableSpawnPointNames;

            [Header ("Conditions")]
            public string startEvent;

            public bool nonAgressiveAI;

            [Tooltip ("This can only work if quantity is set to 1.")]
            public bool deathIsWinCondition;
            public bool destroyIfWinCondition;
            public float destroyIfWinConditionDelay;
            /// <summary>
            /// State name compared against the active FSM state; reaching it ends the wave only
            /// when the wave's first element has destroyIfStateCondition set.
            /// </summary>
            public string fsmStateIsWinCondition;
            public bool destroyIfStateCondition;

            [Header ("Checks")]
            public bool elementSpawned;
        }

        [Serializable]
        public class SpawnWave {
            [Header ("Spawn Elements")]
            public SpawnWaveElement[] spawnElements;
            /// <summary>
            /// Only takes effect when startWaveCutscene is set; the wave's pools are then created
            /// just before that cutscene plays.
            /// </summary>
            public bool preloadInstancesDuringCutscene;
            /// <summary>
            /// Used when PreloadWaveElements receives no explicit delay or frame count.
            /// </summary>
            public float preloadDelay;
            public int preloadFrames;

            [Header ("Settings")]
            public CutscenesSequenceCtrl startWaveCutscene;
            public string startWaveCutsceneName;
            public CutscenesSequenceCtrl endWaveCutscene;
            public string endWaveCutsceneName;

            [Header ("Music Start")]
            public string setSongStart;
            public bool keepPitchUnchangedStart;
            public string setSfxStart;

            [Header ("Music End")]
            public string setSongEnd;
            public bool keepPitchUnchangedEnd;
            public string setSfxEnd;

            [Header ("Props")]
            public PropTrigger[] startTriggerProps;
            public PropTrigger[] endTriggerProps;

            [Header ("Gates")]
            public GateStateTrigger[] startTriggerGates;
            public GateStateTrigger[] endTriggerGates;

            [Header ("Game Objects")]
            public GameObject[] activateObjectsStart;
            public GameObject[] activateObjectsEnd;
            public GameObject[] disableObjectsStart;
            public GameObject[] disableObjectsEnd;

            [Header ("Scene")]
            public Level endWaveSceneLoad;
            public string endWaveSceneLoadSpawnPoint;
            public float endWaveSceneLoadDelay;
            public bool forceSyncSceneLoad;

            [Header ("Fsm")]
            public string startWavePlayerFsmEvent;
            public string endWavePlayerFsmEvent;
            /// <summary>
            /// Sent to each remaining enemy's actions FSM after a RESET, with its AI switched off
            /// first if disableAiOnEvent is set.
            /// </summary>
            public string endWaveEnemiesFsmEvent;
            public bool disableAiOnEvent;

            /// <summary>
            /// Matches the condition under which a wave's start preloads its pools.
            /// </summary>
            public bool HasPreloadedPrefabs () {
                return startWaveCutscene != null && preloadInstancesDuringCutscene;
            }
            public SpawnWaveElement[] GetSpawnedElements () {
                return spawnElements.Where (e => e.elementSpawned).ToArray ();
            }
            /// <summary>
            /// Compares counts only, so a wave with no elements counts as fully spawned.
            /// </summary>
            public bool HasSpawnedEveryElement () {
                return GetSpawnedElements().Length == spawnElements.Length;
            }
        }

        [Serializable]
        public class PropTrigger {
            public PropCtrl prop;
            public string propName;
            public float activationDelay;
        }

        /// <summary>
        /// Looks up the scene managers; _sm, _wlm and _wem are null-checked wherever they are used,
        /// while _wm and _pm are expected to exist.
        /// </summary>
        void Awake () {
            CurrentPlayers = new List<PlayerController>();
            _sm = FindObjectOfType<SoundtrackManager>();
            _wm = FindObjectOfType<WorldManager>();
            _pm = FindObjectOfType<PlayersManager>();
            _wem = FindObjectOfType<WaveEndedMessageCtrl>();
            _wlm = FindObjectOfType<WavesListeningManager>();
            // Kept off until the first wave starts.
            foreach (GameObject d in safetyDeathTriggers) {
                d.SetActive(false);
            }
        }

        /// <summary>
        /// Subscriptions mirror OnDisable, so a disabled manager does not react to its sensors.
        /// </summary>
        void OnEnable () {
            if (startWaveSensor != null) {
                startWaveSensor.PlayerFound += OnPlayerFound;
            }
            if (preloadElementsSensor != null) {
                preloadElementsSensor.PlayerFound += OnPreloadSensorPlayerFound;
            }
        }

        void OnDisable () {
            if (startWaveSensor != null) {
                startWaveSensor.PlayerFound -= OnPlayerFound;
            }
            if (preloadElementsSensor != null) {
                preloadElementsSensor.PlayerFound -= OnPreloadSensorPlayerFound;
            }
        }

        void OnPlayerFound (object sender, PlayerSensorEventArgs e) {
            // Only the Slime character starts the waves, and only the first time it is found.
            if (!_wavesStarted && e.player.character == PlayerController.Character.Slime) {
                _wavesStarted = true;
                Begin();
            }
        }

        void OnPreloadSensorPlayerFound (object sender, PlayerSensorEventArgs e) {
            // A preload count of zero means no pool exists yet, so repeated triggers do nothing.
            if (_currentWavePreloadCount == 0) PreloadAllWaves (0f, 0);
        }

        void Start () {
            // With a start sensor the waves wait for it; without one, everything is preloaded and
            // begins at once.
            if (startWaveSensor != null)
                return;
            PreloadAllWaves (0f, 0);
            Begin();
        }

        void Update () {
            // OnFsmStateChanged only raises a flag; the watched controller's active state name is
            // compared here in Update.
            if (_waitForState) {
                // A cleared watch target just ends the wait.
                if (_playerToWatchForStateChange == null) {
                    _waitForState = false;
                } else if (_playerToWatchForStateChange.FsmCtrl.CurrFsm.ActiveStateName == _stateToWatch) {
                    // Only the first element's destroyIfStateCondition is consulted; without it
                    // the watch is dropped and the wave does not advance from this path.
                    if (waves[CurrentWave].spawnElements[0].destroyIfStateCondition) {
                        // Unhooking before Die keeps OnPlayerDeath from also handling this death
                        // and starting a second advance.
                        _playerToWatchForStateChange.Death -= OnPlayerDeath;
                        _playerToWatchForStateChange.Die ();
                        CurrentPlayers.Remove (_playerToWatchForStateChange);
                        // The dying object gets 0.4 s before it returns to the pool.
                        StartCoroutine (LateReleaseObject (_playerToWatchForStateChange.gameObject, .4f));
                        // Remaining enemies are unhooked so their later deaths cannot start
                        // another advance.
                        foreach (PlayerController p in CurrentPlayers) {
                            p.Death -= OnPlayerDeath;
                        }
                        // The wave advances once the watched enemy has reached the state.
                        StartCoroutine (StartNextWave ());
                    }
                    // Clearing the callback stops further state notifications from this
                    // controller.
                    _playerToWatchForStateChange.FsmCtrl.ActionsFsm.Fsm.StateChanged = null;
                    _playerToWatchForStateChange = null;
                    _waitForState = false;
                }
            }
        }

        IEnumerator LateReleaseObject (GameObject go, float delay) {
            // Used by the state win condition; waits the given delay before releasing the object
            // to the pool.
            yield return new WaitForSeconds (delay);
            global::PoolManager.release (go, "Everything");
        }

        public void Begin () {
            // The first wave runs as a coroutine so its cutscene can be awaited.
            StartCoroutine (StartFirstWave ());
            // A stop index of zero or less starts the force-stop countdown now; otherwise
            // StartNextWave starts it when that index is reached.
            if (forceStopWavesAfterTime && forceStopWaveStart <= 0) {
                _waveStopperTimer = StartCoroutine (ForceStopWaveAfterTime ());
            }
        }

        IEnumerator StartFirstWave () {
            // Resets the index, so the first wave is always index 0.
            CurrentWave = 0;
            SpawnWave firstWave = waves[CurrentWave];
            _previousWave = firstWave;

            if (firstWave.startWaveCutscene != null) {
                // An already running cutscene is awaited to its end before this one starts.
                if (_cutscenePlayer != null) {
                    yield return _cutscenePlayer;
                    StopCoroutine (_cutscenePlayer);
                    _cutscenePlayer = null;
                }

                // Pool creation starts before the cutscene, so preloading overlaps its playback.
                if (firstWave.preloadInstancesDuringCutscene) {
                    PreloadWaveElements (firstWave);
                }

                // Stored in _cutscenePlayer so other flows can wait for this cutscene.
                _cutscenePlayer = StartCoroutine (firstWave.startWaveCutscene.DoPlay ());
                yield return _cutscenePlayer;
                _cutscenePlayer = null;

            }

            // Only the first wave switches the safety triggers on; each wave end switches them
            // off.
            foreach (var d in safetyDeathTriggers) {
                d.SetActive(true);
            }

            // Here each prop receives its delay directly, while later waves wait in
            // ActivateWaveProp and then activate with zero delay.
            foreach (PropTrigger p in firstWave.startTriggerProps) {
                p.prop.ActivateProp (p.activationDelay);
            }
            foreach (GateStateTrigger g in firstWave.startTriggerGates) {
                if (g.targetState == GateCtrl.BinaryPropState.OPENED) {
                    g.gate.OpenDoorOverride ();
                } else {
                    g.gate.CloseDoorOverride ();
                }
            }
            foreach (GameObject a in firstWave.activateObjectsStart) {
                a.SetActive (true);
            }
            foreach (GameObject a in firstWave.disableObjectsStart) {
                a.SetActive (false);
            }

            // Raised after the scene setup but before any enemy spawns.
            if (WavesStarted != null) {
                WavesStarted (this, EventArgs.Empty);
            }

            if (_wlm != null) {
                _wlm.InvokeWaveStartedEvent (this);
            }

            // Sent as a reaction to the main player; the first wave does not send
            // startWavePlayerFsmEvent.
            if (!string.IsNullOrEmpty (startWavesPlayerEvent)) {
                _pm.MainPlayer.TriggerReaction (startWavesPlayerEvent);
            }

            // Each element spawns in its own coroutine, so elements run side by side, each with
            // its own delay.
            foreach (SpawnWaveElement el in firstWave.spawnElements) {
                StartCoroutine (SpawnElement (el, firstWave));
            }

            if (_sm != null && !string.IsNullOrEmpty (firstWave.setSongStart)) {
                _sm.PlayTrack (firstWave.setSongStart, .0f, firstWave.keepPitchUnchangedStart);
            }
        }


        IEnumerator StartNextWave () {
            // After StopWave or the last wave, further triggers are ignored.
            if (_wavesEnded)
                yield break;

            // _previousWave is the wave just finished, so its end settings are applied here.
            SpawnWave w = _previousWave;

            if (!string.IsNullOrEmpty (w.endWaveEnemiesFsmEvent)) {
                // Each enemy is switched to its actions FSM, given a frame, reset, given another
                // frame and then sent the end event, so this loop takes two frames per enemy.
                foreach (PlayerController p in CurrentPlayers) {
                    if (w.disableAiOnEvent) {
                        p.EnableAI (false);
                    }
                    p.FsmCtrl.CurrFsm = p.actionsFsm;
                    yield return new WaitForEndOfFrame ();
                    p.actionsFsm.SendEvent (FsmEvents.RESET);
                    yield return new WaitForEndOfFrame ();
                    p.actionsFsm.SendEvent (w.endWaveEnemiesFsmEvent);
                }
            }

            // Waits for any tracked cutscene, then plays the end cutscene inline.
            if (w.endWaveCutscene != null) {
                if (_cutscenePlayer != null) {
                    yield return _cutscenePlayer;
                    StopCoroutine (_cutscenePlayer);
                    _cutscenePlayer = null;
                }
                yield return w.endWaveCutscene.DoPlay ();
                _cutscenePlayer = null;
            }

            foreach (var d in safetyDeathTriggers) {
                d.SetActive(false);
            }

            // End props wait their own delays in parallel coroutines.
            foreach (PropTrigger p in w.endTriggerProps) {
                StartCoroutine (ActivateWaveProp (p));
            }
            foreach (GateStateTrigger g in w.endTriggerGates) {
                if (g.targetState == GateCtrl.BinaryPropState.OPENED) {
                    g.gate.OpenDoorOverride ();
                } else {
                    g.gate.CloseDoorOverride ();
                }
            }
            foreach (GameObject a in w.activateObjectsEnd) {
                a.SetActive (true);
            }
            foreach (GameObject a in w.disableObjectsEnd) {
                a.SetActive (false);
            }

            // Sent to whichever FSM is currently active on the main player.
            if (!string.IsNullOrEmpty (w.endWavePlayerFsmEvent)) {
                PlayersManager.Instance.MainPlayer.FsmCtrl.CurrFsm.Fsm.Event (w.endWavePlayerFsmEvent);
            }

            if (_sm != null && !string.IsNullOrEmpty (w.setSongEnd)) {
                _sm.PlayTrack (w.setSongEnd, .0f, w.keepPitchUnchangedEnd);
            }

            // A scene load ends the sequence here: CurrentWave is not advanced and no ended events
            // fire.
            if (w.endWaveSceneLoad != null) {
                yield return new WaitForSeconds (w.endWaveSceneLoadDelay);
                if (w.forceSyncSceneLoad) {
                    _wm.LoadLevel (w.endWaveSceneLoad, w.endWaveSceneLoadSpawnPoint, .3f);
                } else {
                    _wm.LoadLevelAsync (w.endWaveSceneLoad, w.endWaveSceneLoadSpawnPoint, .3f, false, true);
                }
                yield break;
            }

            // Fresh list for the next wave's spawns.
            CurrentPlayers = new List<PlayerController>();

            // Example: with three waves, finishing index 2 makes CurrentWave 3, which is past the
            // last index and ends the sequence.
            CurrentWave++;

            if (debug) {
                Logger.Log (Channel.Gameplay, Priority.Info, LogTag + "Next wave");
            }

            if (CurrentWave > waves.Length - 1) {
                // Both force-stop coroutines are cancelled so StopWave cannot run after a normal
                // finish.
                if (_waveStopperTimer != null) {
                    StopCoroutine (_waveStopperTimer);
                    _waveStopperTimer = null;
                }
                if (_waveStopper != null) {
                    StopCoroutine (_waveStopper);
                    _waveStopper = null;
                }

                _wavesEnded = true;
                if (debug) {
                    Logger.Log (Channel.Gameplay, Priority.Info, "Waves ended");
                }
                if (WavesEnded != null) {
                    WavesEnded (this, EventArgs.Empty);
                }

                if (_wlm != null) {
                    _wlm.InvokeWaveEndedEvent (this);
                }

                if (_wem != null && !hideWaveEndedMessage) {
                    _wem.ShowMessage ();
                }
                // Written on the normal finish; StopWave writes the same identifiers.
                foreach( SaveGameIdentifier s in saveIdentifiersEnd ) {
                    SaveGameManager.SaveIdentifier<bool>( s, true );
                }
                yield break;
            }

            // A 0.1 s pause separates the end of one wave from the setup of the next.
            yield return new WaitForSeconds (.1f);

            w = waves[CurrentWave];
            _previousWave = w;

            // Equality means the countdown starts only when exactly this wave index begins.
            if (forceStopWavesAfterTime && CurrentWave == forceStopWaveStart) {
                _waveStopperTimer = StartCoroutine (ForceStopWaveAfterTime ());
            }

            if (w.startWaveCutscene != null) {
                if (_cutscenePlayer != null) {
                    yield return _cutscenePlayer;
                    StopCoroutine (_cutscenePlayer);
                    _cutscenePlayer = null;
                }

                if (w.preloadInstancesDuringCutscene) {
                    PreloadWaveElements (w);
                }

                // Unlike the first wave, this cutscene is not stored in _cutscenePlayer.
                yield return w.startWaveCutscene.DoPlay ();
                _cutscenePlayer = null;
            }

            if (!string.IsNullOrEmpty (w.startWavePlayerFsmEvent)) {
                PlayersManager.Instance.MainPlayer.FsmCtrl.CurrFsm.Fsm.Event (w.startWavePlayerFsmEvent);
            }

            foreach (PropTrigger p in w.startTriggerProps) {
                StartCoroutine (ActivateWaveProp (p));
            }

            foreach (GateStateTrigger g in w.startTriggerGates) {
                if (g.targetState == GateCtrl.BinaryPropState.OPENED) {
                    g.gate.OpenDoorOverride ();
                } else {
                    g.gate.CloseDoorOverride ();
                }
            }

            foreach (GameObject a in w.activateObjectsStart) {
                a.SetActive (true);
            }
            foreach (GameObject a in w.disableObjectsStart) {
                a.SetActive (false);
            }

            if (_sm != null && !string.IsNullOrEmpty (w.setSongStart)) {
                _sm.PlayTrack (w.setSongStart, .0f, w.keepPitchUnchangedStart);
            }

            foreach (SpawnWaveElement el in w.spawnElements) {
                StartCoroutine (SpawnElement (el, w));
            }
        }

        IEnumerator ActivateWaveProp (PropTrigger p) {
            // Delays of 0.001 s or less skip the wait, and the prop activates in the same frame.
            if (p.activationDelay > .001) {
                yield return new WaitForSeconds (p.activationDelay);
            }
            p.prop.ActivateProp (0f);
        }

        IEnumerator SpawnElement (SpawnWaveElement el, SpawnWave parentWave) {
            // Real-time wait, so a paused or slowed game still counts the delay down.
            if (el.spawnDelay > .001) {
                yield return new WaitForSecondsRealtime (el.spawnDelay);
            }
            // Instances come one after another, at least two frames apart because of the
            // end-of-frame waits below.
            for (int i = 0; i < el.quantity; i++) {
                Transform randomSpawn = null;

                GameObject inst;
                if (el.useSpawners) {
                    // Integer Random.Range excludes the upper bound, so with three spawners index
                    // 0, 1 or 2 is picked; an empty array throws.
                    SlimeSpawnerCtrl s = el.availableSpawners[UnityEngine.Random.Range(0, el.availableSpawners.Length)];
                    GameObject prefab = el.prefab;
                    // Pool named after this object and the current wave index, matching the pools
                    // PreloadAllWaves creates in wave order when its counter starts at zero.
                    string poolName = gameObject.name + "_" + CurrentWave;
                    inst = global::PoolManager.instantiate(prefab, true, poolName);
                    // The spawner receives the start event, so on this path neither a position nor
                    // a start event is set below.
                    s.SpawnInstance(inst, el.startEvent);
                } else {
                    randomSpawn = el.availableSpawnPoints[UnityEngine.Random.Range (0, el.availableSpawnPoints.Length)];

                    inst = global::PoolManager.instantiate (el.prefab, false, gameObject.name + "_" + CurrentWave);
                }

                PlayerController pc = inst.GetComponent<PlayerController> ();

                if (pc == null) {
                    // Every spawned prefab must carry a PlayerController at its root; otherwise
                    // this element's coroutine stops here.
                    throw new MissingComponentException ("SpawnWavesManager tried to spawn an object without a PlayerController on it.");
                }

                // The version goes to the first EnemyCtrl found on the object or its children, if
                // there is one.
                if (el.spawnVersion != null) {
                    ZalveLor.CharacterSpecific.EnemyCtrl e = inst.GetComponentInChildren<ZalveLor.CharacterSpecific.EnemyCtrl> ();
                    if (e != null) {
                        e.SetVersion (el.spawnVersion);
                    }
                }

                if (pc.AICtrl != null) {
                    pc.AICtrl.nonAggressive = el.nonAgressiveAI;
                }

                pc.EnableAI (true);
                pc.immortal = false;

                // Registered before the frame waits, so a death during them is already handled by
                // OnPlayerDeath.
                RegisterSpawnedObject (pc);

                yield return new WaitForEndOfFrame ();
                yield return new WaitForEndOfFrame ();

                if (!el.useSpawners) {
                    pc.SetPosition (randomSpawn);
                }

                // The controller is switched to its actions FSM and reset before any start event.
                pc.FsmCtrl.CurrFsm = pc.actionsFsm;
                pc.FsmCtrl.CurrFsm.Fsm.Event (FsmEvents.RESET);

                // A blank or whitespace startEvent sends nothing; otherwise the reactions FSM
                // receives it after two more frame waits.
                if (!el.useSpawners && !string.IsNullOrEmpty (el.startEvent.Trim ())) {
                    yield return new WaitForEndOfFrame ();
                    pc.FsmCtrl.CurrFsm = pc.reactionsFsm;
                    yield return new WaitForEndOfFrame ();
                    pc.FsmCtrl.CurrFsm.Fsm.Event (el.startEvent);
                }

                // Win conditions apply only to single-instance elements; with quantity 2 or more,
                // neither is set up.
                if (el.quantity == 1) {
                    if (el.deathIsWinCondition) {
                        _currentWinConditionPlayer = pc;
                        if (el.destroyIfWinCondition) {
                            _destroyPlayerIfWinCondition = true;
                            _currentWinConditionDestroyDelay = el.destroyIfWinConditionDelay;
                        }
                    } else if (!string.IsNullOrEmpty (el.fsmStateIsWinCondition)) {
                        // The callback only flags a change; Update compares the active state name.
                        pc.FsmCtrl.ActionsFsm.Fsm.StateChanged = OnFsmStateChanged;
                        _playerToWatchForStateChange = pc;
                        _stateToWatch = el.fsmStateIsWinCondition;
                    }
                }

                el.elementSpawned = true;
            }
        }

        void OnFsmStateChanged (HutongGames.PlayMaker.FsmState state) {
            _waitForState = true;
            _toState = state;
        }

        void RegisterSpawnedObject (PlayerController p) {
            // Each registered controller stays hooked until its own death or until a wave
            // transition unhooks it.
            p.Death += OnPlayerDeath;
            CurrentPlayers.Add (p);
        }

        IEnumerator LateDestroyPlayerIfWinCondition () {
            // Waits the configured delay, releases the win-condition enemy to the pool and clears
            // the reference.
            yield return new WaitForSeconds (_currentWinConditionDestroyDelay);
            global::PoolManager.release (_currentWinConditionPlayer.gameObject, "Everything");
            _currentWinConditionPlayer = null;
        }

        void OnPlayerDeath (PlayerController p) {
            // Unhooked first so each controller's death is handled once.
            p.Death -= OnPlayerDeath;
            CurrentPlayers.Remove (p);

            if (debug) {
                Logger.Log (Channel.Gameplay, Priority.Info, LogTag + "Player " + p.name + " died.");
            }

            // Death of the win-condition enemy ends the wave even while others are still alive.
            if (_currentWinConditionPlayer == p) {
                if (_destroyPlayerIfWinCondition) {
                    StartCoroutine (LateDestroyPlayerIfWinCondition());
                }
                _destroyPlayerIfWinCondition = false;

                if (debug) {
                    Logger.Log (Channel.Gameplay, Priority.Info, LogTag + "Player " + p.name + " was win condition");
                }

                foreach (PlayerController pc in CurrentPlayers) {
                    pc.Death -= OnPlayerDeath;
                }

                StartCoroutine (StartNextWave ());
            } else {
                // Otherwise the wave ends when no tracked enemy is valid and every element has
                // placed at least one instance; e.g. two tracked, one inactive, the other dies and
                // is removed: the count is 0.
                int count = CurrentPlayers.Count(PlayerIsValid);
                if (count <= 0 && waves[CurrentWave].HasSpawnedEveryElement()) {
                    StartCoroutine (StartNextWave ());
                }
            }
        }

        bool PlayerIsValid (PlayerController p) {
            // Dead, zero or negative life, or an inactive object all count as gone.
            return !p.dead && p.life > .0f && p.gameObject.activeSelf;
        }

        void CheckAlivePlayers () {
            // Advances when the arena sensor reports no living hostile; null entries in
            // CurrentPlayers are skipped while unhooking.
            if (arenaSensor != null && ArenaIsEmpty ()) {
                foreach (PlayerController p in CurrentPlayers) {
                    if (p == null) {
                        continue;
                    }
                    p.Death -= OnPlayerDeath;
                }
                StartCoroutine (StartNextWave ());
            }
        }

        bool ArenaIsEmpty () {
            // Null, dead or lifeless entries and the Environment, Slime and Rhino characters are
            // ignored; anything left counts as an enemy still in the arena.
            List<PlayerController> test = arenaSensor.detectedPlayers.Where (
                p => p != null).Where (
                p => !p.dead).Where (
                p => p.life > .0f).Where (
                p => p.character != PlayerController.Character.Environment).Where (
                p => p.character != PlayerController.Character.Slime).Where (
                p => p.character != PlayerController.Character.Rhino).ToList ();
            return test.Count == 0;
        }

        /// <summary>
        /// Same filter as ArenaIsEmpty, returning the count instead of a yes or no.
        /// </summary>
        public int GetSensedPlayersCount () {
            List<PlayerController> test = arenaSensor.detectedPlayers.Where (
                p => p != null).Where (
                p => !p.dead).Where (
                p => p.life > .0f).Where (
                p => p.character != PlayerController.Character.Environment).Where (
                p => p.character != PlayerController.Character.Slime).Where (
                p => p.character != PlayerController.Character.Rhino).ToList ();
            return test.Count;
        }

        public void SetNewWaveTrigger (PlayerSensor sensor) {
            // Moves the handler from the current sensor to the new one; a sensor must already be
            // assigned, and the new one only matters before the waves start, since OnPlayerFound
            // ignores later calls.
            startWaveSensor.PlayerFound -= OnPlayerFound;
            startWaveSensor = sensor;
            startWaveSensor.PlayerFound += OnPlayerFound;
        }

        /// <summary>
        /// Each call creates one new pool per wave, numbered on from the current preload count.
        /// </summary>
        public void PreloadAllWaves (float preloadDelay, int preloadFrames) {
            foreach (SpawnWave w in waves) {
                PreloadWaveElements (w, preloadDelay, preloadFrames);
            }
        }

        public void PreloadWaveElements (SpawnWave wave, float? preloadDelay = null, int? preloadFrames = null) {
            // Each call makes a new pool, so preloading a wave twice yields two pools rather than
            // topping one up.
            string poolName = gameObject.name + "_" + _currentWavePreloadCount;
            PathologicalGames.PoolManager.Pools.Create (poolName);

            _currentWavePreloadCount++;

            for (int i = 0; i < wave.spawnElements.Length; i++) {
                SpawnWaveElement el = wave.spawnElements[i];

                // Looked up in the pool just created, so previouslyLoaded is true only when a
                // prefab repeats within this same wave.
                PrefabPool prefabPool = PathologicalGames.PoolManager.Pools[poolName].GetPrefabPool(el.prefab.transform);

                bool previouslyLoaded = prefabPool != null;
                int necessaryAmount = 0;

                for (int j = 0; j < wave.spawnElements.Length; j++) {
                    // Matched by prefab name across the wave; e.g. two elements of one prefab with
                    // quantities 3 and 2 give a preload of 5, made once when the first of them is
                    // seen.
                    if (el.prefab.name == wave.spawnElements[j].prefab.name) {
                        necessaryAmount += wave.spawnElements[j].quantity;
                    }
                }

                if (!previouslyLoaded) {
                    prefabPool = new PrefabPool (el.prefab.transform);
                    prefabPool.preloadAmount = necessaryAmount;
                    prefabPool.preloadTime = true;
                    // Explicit arguments override the wave's own values; PreloadAllWaves passes
                    // zeros.
                    prefabPool.preloadDelay = preloadDelay == null ? wave.preloadDelay : preloadDelay.Value;
                    prefabPool.preloadFrames = preloadFrames == null ? wave.preloadFrames : preloadFrames.Value;
                    // Despawned instances above 50 are culled, at most five per pass, and the pool
                    // sets no instance limit.
                    prefabPool.cullDespawned = true;
                    prefabPool.cullAbove = 50;
                    prefabPool.cullDelay = 5;
                    prefabPool.cullMaxPerPass = 5;
                    prefabPool.limitInstances = false;
                    prefabPool.limitAmount = 0;

                    PathologicalGames.PoolManager.Pools[poolName].CreatePrefabPool (prefabPool);
                }
            }
        }

        IEnumerator ForceStopWaveAfterTime () {
            // Counts scaled game time, unlike SpawnElement's real-time delay.
            yield return new WaitForSeconds (forceStopTime);
            _waveStopper = StartCoroutine (StopWave ());
        }

        IEnumerator StopWave () {
            // Set first so any StartNextWave started during this coroutine exits at once.
            _wavesEnded = true;
            // End settings come from the last wave, whichever wave is in play.
            SpawnWave w = waves[waves.Length - 1];
            if (!string.IsNullOrEmpty (w.endWaveEnemiesFsmEvent)) {
                // Enemies still tracked for the current wave get the last wave's end event, two
                // frames apart each.
                foreach (PlayerController p in CurrentPlayers) {
                    if (w.disableAiOnEvent) {
                        p.EnableAI (false);
                    }
                    p.FsmCtrl.CurrFsm = p.actionsFsm;
                    yield return new WaitForEndOfFrame ();
                    p.actionsFsm.SendEvent (FsmEvents.RESET);
                    yield return new WaitForEndOfFrame ();
                    p.actionsFsm.SendEvent (w.endWaveEnemiesFsmEvent);
                }
            }

            if (w.endWaveCutscene != null) {
                if (_cutscenePlayer != null) {
                    yield return _cutscenePlayer;
                    StopCoroutine (_cutscenePlayer);
                    _cutscenePlayer = null;
                }
                yield return w.endWaveCutscene.DoPlay ();
                _cutscenePlayer = null;
            }

            foreach (var d in safetyDeathTriggers) {
                d.SetActive(false);
            }

            foreach (PropTrigger p in w.endTriggerProps) {
                StartCoroutine (ActivateWaveProp (p));
            }
            foreach (GateStateTrigger g in w.endTriggerGates) {
                if (g.targetState == GateCtrl.BinaryPropState.OPENED) {
                    g.gate.OpenDoorOverride ();
                } else {
                    g.gate.CloseDoorOverride ();
                }
            }
            foreach (GameObject a in w.activateObjectsEnd) {
                a.SetActive (true);
            }
            foreach (GameObject a in w.disableObjectsEnd) {
                a.SetActive (false);
            }

            if (!string.IsNullOrEmpty (w.endWavePlayerFsmEvent)) {
                PlayersManager.Instance.MainPlayer.FsmCtrl.CurrFsm.Fsm.Event (w.endWavePlayerFsmEvent);
            }

            if (_sm != null && !string.IsNullOrEmpty (w.setSongEnd)) {
                _sm.PlayTrack (w.setSongEnd, .0f, w.keepPitchUnchangedEnd);
            }

            if (debug) {
                Logger.Log (Channel.Gameplay, Priority.Info, "Waves ended");
            }

            // Same end notifications and saves as the normal finish in StartNextWave; CurrentWave
            // is left where it was.
            if (WavesEnded != null) {
                WavesEnded (this, EventArgs.Empty);
            }
            if (_wlm != null) {
                _wlm.InvokeWaveEndedEvent (this);
            }

            if (_wem != null && !hideWaveEndedMessage) {
                _wem.ShowMessage ();
            }
            foreach( SaveGameIdentifier s in saveIdentifiersEnd ) {
                SaveGameManager.SaveIdentifier<bool>( s, true );
            }
        }

        void OnDrawGizmos () {
            // Icon marking the manager's position in the Scene view.
            Gizmos.DrawIcon (transform.position, "wave_icon.tiff");
        }
    }
}
