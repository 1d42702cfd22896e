/*
 * Restores this level's saved progress when the scene starts, and keeps a movable trash bin's
 * position in the save. Start reads each progress flag through SaveGameManager.LoadIdentifier with
 * false as the default. For every finished arena it deactivates that arena's listed objects and
 * opens its gates, it hides platforms saved as destroyed, and it reroutes the first rotten-arena
 * wave once the wall is broken. OnEnable subscribes to the wave manager, so the elevator gates are
 * disabled while any wave runs and enabled again when it ends, and to level loading, which
 * together with application quit saves the bin position.
 */
using ZalveLor.CharacterSpecific;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.SaveGame
{
    public class LinkRoadDataManager : BaseBehaviour
    {
        //Main Arena.
        [Header("Main Arena")]
        public bool arenaDone;
        public bool rottenWallBroken;
        public PlayerSensor wallBrokenWaveStartSensor;
        /// <summary>
        /// Becomes the song that the first rotten-arena wave starts once the wall is saved as
        /// broken.
        /// </summary>
        public string rottenArenaSongName;
        public SpawnWavesManager rottenArenaWave;
        /// <summary>
        /// Deactivated in Start when the main arena is done; trashBinGate is opened in that same
        /// case.
        /// </summary>
        public GameObject[] arenaObjectDisable;
        public GateCtrl gateArenaRight;
        public GateCtrl gateArenaLeft;
        public GameObject rottenWall;
        public bool hiddenTorpedoPlatformDestroyed;
        public GameObject hiddenTorpedoPlatform;

        //Saw Arena.
        [Header("Saw Arena")]
        public bool sawArenaDone;
        public GameObject[] sawArenaToDisable;
        public GateCtrl sawLeftGate;
        public GateCtrl sawRightGate;

        //Bridge Arena
        [Header("Bridge Arena")]
        public bool bridgeArenaDone;
        public GameObject[] bridgeArenaToDisable;
        public GateCtrl bridgeLeftGate;
        public GateCtrl bridgeRightGate;

        //Trash Bin Gate
        [Header("Trash Bin Gate")]
        public GateCtrl trashBinGate;

        //Pre Portico Arena.
        [Header("Pre Portico Arena")]
        public bool marioPlatformDestroyed;
        public GameObject marioPlatformReference;

        //Portico Arena.
        [Header("Portico Arena")]
        public bool porticoArenaDone;
        public bool platPorticoDestroyed;
        public GameObject platPorticoReference;
        public GameObject[] porticoObjectDisable;
        public GateCtrl gatePortico;
        /// <summary>
        /// Their propEnabled is switched off by every wave start and on by every wave end, not only
        /// by portico waves, and Start also turns it on once the portico arena is done.
        /// </summary>
        public GateCtrl[] gatesElevator;

        //Trash Bin Lvl 2
        [Header("Trash Bin")]
        public TrashBinCtrl trashBin;
        WorldManager _wm;
        WavesListeningManager _wlm;

        private void OnEnable()
        {
            _wlm = FindObjectOfType<WavesListeningManager>();
            if (_wlm != null)
            {
                _wlm.WaveStarted += OnWaveStarted;
                _wlm.WaveEnded += OnWaveEnded;
            }
            _wm = FindObjectOfType<WorldManager>();
            if (_wm != null)
            {
                _wm.LevelLoadingStarted += OnLevelLoadingStarted;
            }
        }

        private void OnDisable()
        {
            if (_wlm != null)
            {
                _wlm.WaveStarted -= OnWaveStarted;
                _wlm.WaveEnded -= OnWaveEnded;
            }
            if (_wm != null)
            {
                _wm.LevelLoadingStarted -= OnLevelLoadingStarted;
            }
        }

        /// <summary>
        /// Saves before the level changes, so the bin is back in the same place on the next visit.
        /// </summary>
        private void OnLevelLoadingStarted(object sender, WorldManager.LevelLoadingEventArgs e)
        {
            SaveTrashBinPosition();
        }

        /// <summary>
        /// Also saves on quit, so the position is kept when the game closes without a level change.
        /// </summary>
        private void OnApplicationQuit()
        {
            SaveTrashBinPosition();
        }

        private void OnWaveStarted(object sender, WavesListeningManager.WaveEventArgs e)
        {
            foreach (GateCtrl g in gatesElevator)
            {
                g.propEnabled = false;
            }
        }

        private void OnWaveEnded(object sender, WavesListeningManager.WaveEventArgs e)
        {
            foreach (GateCtrl g in gatesElevator)
            {
                g.propEnabled = true;
            }
        }

        void SaveTrashBinPosition()
        {
            // Stored as a Vector3 in the default slot; Start reads it back with the same
            // identifier.
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.LR_TrashBin_Position, trashBin.transform.position);
        }

        void Start()
        {
            //Saved values.
            arenaDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Arena_Done, false);
            porticoArenaDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Arena_Portico_Done, false);
            rottenWallBroken = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Arena_Wall_Broken, false);
            platPorticoDestroyed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_PlatPortico_Destroyed, false);
            bridgeArenaDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Arena_Bridge_Done, false);
            sawArenaDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Arena_Saw_Done, false);
            marioPlatformDestroyed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Mario_Platform_Destroyed, false);
            hiddenTorpedoPlatformDestroyed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Hidden_Torpedo_Platform_Destroyed, false);

            //The trash bin
            Vector3 trashBinPosition = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_TrashBin_Position, new Vector3(666f, 666f, 666f));
            if (trashBinPosition != new Vector3(666f, 666f, 666f))
            {
                trashBin.transform.position = trashBinPosition;
            }

            //Setups.
            if (sawArenaDone)
            {
                foreach (GameObject obj in sawArenaToDisable)
                {
                    obj.SetActive(false);
                }
                sawLeftGate.OpenDoor(false);
                sawRightGate.OpenDoor(false);
            }

            if (bridgeArenaDone)
            {
                foreach (GameObject obj in bridgeArenaToDisable)
                {
                    obj.SetActive(false);
                }
                bridgeLeftGate.OpenDoor(false);
                bridgeRightGate.OpenDoor(false);
            }

            //Open gates and turn off objects
            if (arenaDone)
            {
                foreach (GameObject obj in arenaObjectDisable)
                {
                    obj.SetActive(false);
                }
                gateArenaRight.OpenDoor(false);
                gateArenaLeft.OpenDoor(false);
                // The trash bin gate opens with the main arena, not with an arena of its own.
                trashBinGate.OpenDoor(false);
            }

            if (porticoArenaDone)
            {
                foreach (GameObject obj in porticoObjectDisable)
                {
                    obj.SetActive(false);
                }
                gatePortico.OpenDoor(false);
                // Enables the elevator gates at start, the same state that OnWaveEnded leaves them
                // in.
                foreach (GateCtrl g in gatesElevator)
                {
                    g.propEnabled = true;
                }
            }

            if (rottenWallBroken)
            {
                rottenWall.SetActive(false);
                // Needs at least one entry in waves. Once the wall is broken, wave 0 no longer
                // plays its cutscene; it starts rottenArenaSongName instead and uses
                // wallBrokenWaveStartSensor as its trigger.
                rottenArenaWave.waves[0].startWaveCutscene = null;
                rottenArenaWave.waves[0].setSongStart = rottenArenaSongName;
                rottenArenaWave.SetNewWaveTrigger(wallBrokenWaveStartSensor);
            }
            else
            {
                // Reactivated explicitly, so the wall shows whatever its state in the scene was.
                rottenWall.SetActive(true);
            }

            if (platPorticoDestroyed)
            {
                platPorticoReference.SetActive(false);
            }

            if (marioPlatformDestroyed)
            {
                marioPlatformReference.SetActive(false);
            }

            if (hiddenTorpedoPlatformDestroyed)
            {
                hiddenTorpedoPlatform.SetActive(false);
            }
        }
    }
}
