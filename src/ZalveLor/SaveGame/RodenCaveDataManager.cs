/*
 * Rebuilds the cave area from saved progress flags in Start: platforms, gates, wave spawners and
 * their triggers, cutscene props, villager groups, intact or destroyed cave groups, the funicular
 * position and which track plays. It also saves a flag when the Brix wave starts, so later loads
 * clear that wave's cutscene. The blocks in Start run in a fixed order, and later blocks override
 * earlier ones. The bollocks-entry block deactivates the entry objects that the king, king-wave
 * and rock-wave blocks may have switched on, and it sends the funicular back to its start after
 * the king block sent it to its end. In the same way, the cave-state block can replace the track
 * chosen by the Brix block.
 */
using ZalveLor.NewZalveLor.Scripts.Controllers;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.SaveGame
{
    public class RodenCaveDataManager : BaseBehaviour
    {
        //Funicolar Railway.
        public FunicolarRailwayCtrl funicolar;
        public string songQuiet;
        public string songBattle;
        /// <summary>
        /// Track names passed to SoundtrackManager.PlayTrack in Start; which one wins depends on
        /// the cave and Brix flags.
        /// </summary>
        public string songBullocks;

        // Platform Arena.
        [Header("Arena Platform")]
        public bool platformArenaDestroyed;
        public GameObject platformArenaReference;
        public EdgeDetectionPreventCtrl arenaEdgeDetectionPreventer;
        /// <summary>
        /// Target position of the edge-detection preventer once ledge climbing is enabled;
        /// EnableUppercutPlatformLedgeClimbing writes it as a world position.
        /// </summary>
        public Vector3 arenaEdgeDetectionPreventerAwayPosition;

        //Platform Hidden.
        [Header("Hidden Platform")]
        public bool platformHiddenDestroyed;
        public GameObject platformHiddenReference;

        //Crossroad Platform.
        [Header("Crossroad Platform")]
        public bool crossroadPlatformDestroyed;
        public GameObject crossroadPlatformReference;

        //King Meet.
        [Header("King Meet")]
        public bool kingCutsceneDone;
        public GameObject[] kingCutsceneObjects;
        public GateCtrl arenaGateLeft;
        public GateCtrl arenaGateRight;

        // Cave.
        [Header("Drill")]
        public bool caveIsDestroyed;
        public GameObject nonDestroyedGroup;
        public GameObject destroyedGroup;

        //King Wave.
        [Header("King Wave")]
        public bool kingWaveDone;
        public SpawnWavesManager kingWave;
        public PlayerSensor kingWaveTrigger;
        public GameObject[] kingWaveDisable;
        public GameObject[] kingWaveEnable;
        public GateCtrl kingGateLeft;

        //Rock Wave.
        [Header("Rock Wave")]
        public bool rockWaveDone;
        public SpawnWavesManager rockWave;
        public PlayerSensor rockWaveTrigger;
        public GameObject[] rockWaveDisable;
        public GameObject[] rockWaveEnable;
        public GateCtrl rockGateRight;
        public GateCtrl rockGateLeft;

        //Open Space Wave.
        [Header("Open Space Wave")]
        public GameObject openSpaceWaveTrigger;
        public GateCtrl openSpaceGate;

        //King Shard Cutscene.
        [Header("King Shard")]
        public bool shardCutsceneDone;
        public GameObject[] shardCutsceneObjects;
        public GameObject bullocksMeetTrigger;

        //Bollocks Entry Cutscene
        [Header("Bollocks Vivian")]
        public bool bollocksEntryCutsceneDone;
        public GameObject[] boolocksEntryCutsceneObjects;

        //Brix Spawn Wave.
        [Header("Brix Spawn Wave")]
        public SpawnWavesManager brixWaves;
        /// <summary>
        /// Index into brixWaves.waves whose cutscene is removed after the Brix wave has started
        /// once; it must be in range whenever that flag is saved.
        /// </summary>
        public int brixSkipCutsceneWaveIndex;
        public bool brixSequenceDone;
        public GameObject[] brixSequenceObjects;
        public GateCtrl brixRightGate;
        public GateCtrl brixLeftGate;
        SoundtrackManager _sm;
        /// <summary>
        /// Read only in Start, so a save made by OnWaveStarted takes effect on the next load, not
        /// in the current scene.
        /// </summary>
        bool brixWaveStartedOnce;

        //Villagers.
        [Header("Villagers Groups")]
        public GameObject[] villagersBefore;
        public GameObject[] villagersDuring;
        public GameObject[] villagersAfter;

        //World Return.
        [Header("World Return State")]
        public GameObject onFireGroup;
        public GameObject returnGroup;
        WavesListeningManager _wlm;

        private void OnEnable()
        {
            _wlm = FindObjectOfType<WavesListeningManager>();
            if (_wlm != null)
            {
                _wlm.WaveStarted += OnWaveStarted;
            }
        }

        private void OnDisable()
        {
            if (_wlm != null)
            {
                _wlm.WaveStarted -= OnWaveStarted;
            }
        }

        private void OnWaveStarted(object sender, WavesListeningManager.WaveEventArgs e)
        {
            // Matches by GameObject name, so any wave whose name equals the Brix manager's counts.
            // The flag is saved on every start, and each bool save also raises
            // SaveGameManager.BooleanIdSaved.
            if (e.wave.name == brixWaves.name)
            {
                SaveGameManager.SaveIdentifier(SaveGameIdentifier.RC_Brix_Wave_Started_Once, true);
            }
        }

        // Use this for initialization
        void Start()
        {
            //Finding objects.
            _sm = FindObjectOfType<SoundtrackManager>();

            //Saved values.
            platformArenaDestroyed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_PlatArena_Destroyed, false);
            platformHiddenDestroyed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_PlatHidden_Destroyed, false);
            crossroadPlatformDestroyed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_Crossroad_Platform_Destroyed, false);
            kingCutsceneDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_KingMeet_Done, false);
            shardCutsceneDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_KingShard_Done, false);
            bollocksEntryCutsceneDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_BollocksReveal_Done, false);
            brixSequenceDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_BrixSequence_Done, false);
            caveIsDestroyed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_Destroyed_State, false);
            kingWaveDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_ArenaKing_Done, false);
            rockWaveDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_ArenaRockHole_Done, false);
            brixWaveStartedOnce = SaveGameManager.LoadIdentifier(SaveGameIdentifier.RC_Brix_Wave_Started_Once, false);

            //Stoppes cutscene.
            if (brixWaveStartedOnce && brixWaves != null)
            {
                brixWaves.waves[brixSkipCutsceneWaveIndex].startWaveCutscene = null;
            }

            //Shuts down the arena platform if it was destroyed.
            if (platformArenaDestroyed)
            {
                platformArenaReference.SetActive(false);
                // The preventer is moved away on load too, so a platform destroyed earlier still
                // leaves the ledge climbable.
                EnableUppercutPlatformLedgeClimbing();
            }
            else
            {
                platformArenaReference.SetActive(true);
            }

            //Shuts down the hidden platform if it was destroyed.
            if (platformHiddenDestroyed)
            {
                platformHiddenReference.SetActive(false);
            }
            else
            {
                platformHiddenReference.SetActive(true);
            }

            // Shuts down the crossroad platform if it was destroyed.
            if (crossroadPlatformDestroyed)
            {
                crossroadPlatformReference.SetActive(false);
            }
            else
            {
                crossroadPlatformReference.SetActive(true);
            }

            //Sets the attributes after the king cutscene.
            if (kingCutsceneDone)
            {
                foreach (GameObject obj in kingCutsceneObjects)
                {
                    obj.SetActive(false);
                }
                arenaGateRight.OpenDoor(false);
                // After the king meet the right arena gate opens and the left one closes.
                arenaGateLeft.CloseDoor(false);

                // Waves not yet finished get their spawner and trigger switched on; the rock wave
                // is also switched on by the king-wave block below, for saves where the king
                // cutscene flag is unset.
                if (!kingWaveDone)
                {
                    kingWave.gameObject.SetActive(true);
                    kingWaveTrigger.gameObject.SetActive(true);
                }
                if (!rockWaveDone)
                {
                    rockWave.gameObject.SetActive(true);
                    rockWaveTrigger.gameObject.SetActive(true);
                }
                if (!bollocksEntryCutsceneDone)
                {
                    foreach (GameObject obj in boolocksEntryCutsceneObjects)
                    {
                        obj.SetActive(true);
                    }
                }

                // Sets the elevator to the end.
                funicolar.MoveToEnd();
            }

            //Sets some stuff if king wave were performed.
            if (kingWaveDone)
            {
                foreach (GameObject obj in kingWaveDisable)
                {
                    obj.SetActive(false);
                }
                foreach (GameObject obj in kingWaveEnable)
                {
                    obj.SetActive(true);
                }
                if (!rockWaveDone)
                {
                    rockWave.gameObject.SetActive(true);
                    rockWaveTrigger.gameObject.SetActive(true);
                }
                if (!bollocksEntryCutsceneDone)
                {
                    foreach (GameObject obj in boolocksEntryCutsceneObjects)
                    {
                        obj.SetActive(true);
                    }
                }
                // Only the left king gate opens; kingGateLeft has no counterpart on the right.
                kingGateLeft.OpenDoor(false);
            }

            //Sets some stuff if rock wave were performed.
            if (rockWaveDone)
            {
                foreach (GameObject obj in rockWaveDisable)
                {
                    obj.SetActive(false);
                }
                foreach (GameObject obj in rockWaveEnable)
                {
                    obj.SetActive(true);
                }
                if (!bollocksEntryCutsceneDone)
                {
                    foreach (GameObject obj in boolocksEntryCutsceneObjects)
                    {
                        obj.SetActive(true);
                    }
                }
                rockGateRight.OpenDoor(false);
                rockGateLeft.OpenDoor(false);

            }

            //Shard clearification
            if (shardCutsceneDone)
            {
                foreach (GameObject obj in shardCutsceneObjects)
                {
                    obj.SetActive(false);
                }
                // Once the shard cutscene is done, the open-space trigger is always off and the
                // meet trigger is on.
                openSpaceWaveTrigger.SetActive(false);
                bullocksMeetTrigger.SetActive(true);
            }
            else
            {
                // Before the shard cutscene, the open-space trigger and gate follow the king
                // cutscene: active and open after it, inactive and closed before.
                openSpaceWaveTrigger.SetActive(kingCutsceneDone);
                if (kingCutsceneDone)
                {
                    openSpaceGate.OpenDoorOverride();
                }
                else
                {
                    openSpaceGate.CloseDoorOverride();
                }
            }

            //Turns off the elevator stuff if you've seen the bollocks cutscene.
            if (bollocksEntryCutsceneDone)
            {
                foreach (GameObject obj in boolocksEntryCutsceneObjects)
                {
                    obj.SetActive(false);
                }
                // Runs after the king block, so a finished bollocks entry leaves the funicular at
                // its start.
                funicolar.MoveToStart();
            }

            //Brix Wave Sequence Ending State.
            if (brixSequenceDone)
            {
                foreach (GameObject obj in brixSequenceObjects)
                {
                    obj.SetActive(false);
                }
                brixRightGate.OpenDoor(false);
                brixLeftGate.OpenDoor(false);
                // This track can be replaced below. Final results: destroyed cave with Brix done
                // keeps songQuiet, destroyed cave with Brix unfinished plays songBattle, and an
                // intact cave plays songBullocks or songQuiet according to the bollocks flag.
                _sm.PlayTrack(songQuiet);
            }

            //Cave Drill Sate.
            if (caveIsDestroyed)
            {
                // The two groups are always set as opposites, so only one version of the cave is
                // active.
                destroyedGroup.SetActive(true);
                nonDestroyedGroup.SetActive(false);
                if (!brixSequenceDone)
                {
                    _sm.PlayTrack(songBattle);
                }
            }
            else
            {
                destroyedGroup.SetActive(false);
                nonDestroyedGroup.SetActive(true);
                _sm.PlayTrack(bollocksEntryCutsceneDone ? songBullocks : songQuiet);
            }

            //Villagers visibility.
            if (caveIsDestroyed)
            {
                foreach (GameObject obj in villagersBefore)
                {
                    obj.SetActive(false);
                }
                foreach (GameObject obj in villagersDuring)
                {
                    obj.SetActive(true);
                }
                if (brixSequenceDone)
                {
                    foreach (GameObject obj in villagersAfter)
                    {
                        obj.SetActive(true);
                    }
                }
                else
                {
                    foreach (GameObject obj in villagersAfter)
                    {
                        obj.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (GameObject obj in villagersBefore)
                {
                    obj.SetActive(true);
                }
                foreach (GameObject obj in villagersDuring)
                {
                    obj.SetActive(false);
                }
                foreach (GameObject obj in villagersAfter)
                {
                    obj.SetActive(false);
                }
            }

            //World Return State.
            if (caveIsDestroyed && brixSequenceDone)
            {
                // Only this combination changes these groups; in every other case they keep the
                // state they have in the scene.
                returnGroup.SetActive(true);
                onFireGroup.SetActive(false);
            }
        }

        /// <summary>
        /// Called by the edge detector prevent controller when the player is able to jump against the arena platfrom.
        /// Then, the edge detector prevent controller falls apart.
        /// </summary>
        public void EnableUppercutPlatformLedgeClimbing()
        {
            // Start calls this as well when the arena platform is saved as destroyed, so a reload
            // puts the preventer where it was moved before.
            arenaEdgeDetectionPreventer.gameObject.transform.position = arenaEdgeDetectionPreventerAwayPosition;
        }
    }
}
