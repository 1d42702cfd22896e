/*
 * Restores the Streets of Modena scene from saved progress flags when the level starts, and saves
 * where three movable trash bins were left. Start loads every flag and bin position first. It then
 * applies each group of object switches and gate openings in a fixed order. Last, it starts a
 * coroutine that sends the funicolar to its start or end, depending on which side of a middle
 * point the main player is on. Bin positions are written back when the world manager reports a
 * level load starting and when the application quits, so the next Start can read them.
 */
using UnityEngine;

using ZalveLor.SaveGame;
using ZalveLor.CharacterSpecific;

namespace ZalveLor.SaveGame
{
    /// <summary>
    /// Manages the Streets Of Modena save game data
    /// </summary>
    public class StreetsOfModenaDataManager : BaseBehaviour
    {
        [Header("Junkie Sequence")]
        public bool junkieSequenceDone;
        /// <summary>
        /// These are deactivated in Start when junkieSequenceDone is true; null entries are logged
        /// and skipped.
        /// </summary>
        public GameObject[] junkieObjectReferences;
        /// <summary>
        /// These are activated under the same flag, right after junkieObjectReferences are hidden.
        /// </summary>
        public GameObject[] afterJunkieArenaToActivate;

        [Header("Slime 1")]
        public bool slime1Destroyed;
        public GameObject slime1Reference;
        /// <summary>
        /// These are deactivated together with slime1Reference once slime1Destroyed loads as true.
        /// </summary>
        public GameObject[] slime1Disable;

        [Header("Wave Slime")]
        public bool waveSlimeDone;
        public GameObject[] slimeObjects;
        /// <summary>
        /// This is opened with gateTrashBin when waveSlimeDone is true, even though gateTrashBin is
        /// listed under Wave Stile.
        /// </summary>
        public GateCtrl gateSlimeEnd;

        /// <summary>
        /// Only its z position is read, as the dividing line between the funicolar's start and end.
        /// </summary>
        [Header("Funicolar")]
        public GameObject middlePoint;
        public FunicolarRailwayCtrl funicolar;

        [Header("Wave Corner")]
        public bool waveCornerDone;
        public GameObject[] cornerObjects;
        public GateCtrl gateCornerStart;
        /// <summary>
        /// This is opened together with gateCornerStart when waveCornerDone is true.
        /// </summary>
        public GateCtrl gateGateCornerEnd;

        [Header("Wave Stile")]
        public bool waveStileDone;
        public GameObject[] stileObjects;
        public GameObject[] stileObjectsToActivate;
        public GateCtrl gateStileStart;
        public GateCtrl gateStileEnd;
        public GateCtrl gateTrashBin;
        /// <summary>
        /// This loads from a pile driver key; when true, platStile is removed with Destroy rather
        /// than deactivated.
        /// </summary>
        public bool platStileDestroyed;
        public GameObject platStile;

        [Header("Shop Stile")]
        public GameObject[] shopObjects;
        public GameObject shopTurnedOnLight, shopTurnedOffLight;
        public GameObject shopCameraZone;

        [Header("Barrel Puzzle")]
        public bool barrelPuzzleDone;
        public GameObject[] barrelPuzzleDisable;

        [Header("Train Station Entrance")]
        public bool igorDefeated;
        /// <summary>
        /// These two flags load from keys outside the SM_ set (BR_Arena_Done and TS_Bomb_Exploded),
        /// so progress recorded under those keys also changes this scene.
        /// </summary>
        public bool bombExploded;
        public GateCtrl trainStationGate;
        public GameObject[] igorDefeatedToActivate;
        public GameObject[] igorDefeatedToDisable;
        public GameObject[] bombExplodedToActivate;
        public GameObject[] bombExplodedToDisable;

        [Header("Trash Bins")]
        public TrashBinCtrl trashBinJunkie;
        public TrashBinCtrl trashBinStile;
        public TrashBinCtrl trashBinCorner;

        [Header("Gate Cutscene")]
        public bool barricadeCutsceneDone;
        public GameObject[] barricadeCutsceneObjectsToActivate;
        public GameObject[] barricadeCutsceneObjectsToDisable;
        
        PlayersManager _pm;
        PlayerController _p1;

        /// <summary>
        /// This is found in OnEnable. If none exists, nothing is saved when a level load starts,
        /// and only OnApplicationQuit saves the bin positions.
        /// </summary>
        WorldManager _wm;

        void OnEnable()
        {
            _wm = FindObjectOfType<WorldManager>();

            if (_wm != null)
            {
                _wm.LevelLoadingStarted += OnLevelLoadingStarted;
            }
        }

        void OnDisable()
        {
            if (_wm != null)
            {
                // Unsubscribing here stops a disabled component from saving on later level loads.
                _wm.LevelLoadingStarted -= OnLevelLoadingStarted;
            }
        }

        /// <summary>
        /// Saves bin positions as soon as a level load begins, so the next Start places the bins
        /// where they were left.
        /// </summary>
        void OnLevelLoadingStarted(object sender, WorldManager.LevelLoadingEventArgs e)
        {
            SaveTrashBinsPosition();
        }

        void OnApplicationQuit()
        {
            SaveTrashBinsPosition();
        }

        /// <summary>
        /// Overwrites all three saved positions on each call, so the last call before a load or
        /// quit is the one that persists.
        /// </summary>
        void SaveTrashBinsPosition()
        {
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.SM_TrashBin_Junkie_Position, trashBinJunkie.transform.position);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.SM_TrashBin_Stile_Position, trashBinStile.transform.position);
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.SM_TrashBin_Corner_Position, trashBinCorner.transform.position);
        }

        void Start()
        {
            // _p1 is kept for SetFunicolarPosition; a PlayersManager with a main player must exist
            // by the time Start runs.
            _pm = FindObjectOfType<PlayersManager>();
            _p1 = _pm.MainPlayer;

            // Load save game data
            junkieSequenceDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_JunkieSequence_Done, false);
            // Every flag is loaded before any is applied, and a missing key reads as false, so a
            // fresh save takes each "not done" branch below.
            slime1Destroyed = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_Slime1_Destroyed, false);
            waveSlimeDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_WaveSlime_Done, false);
            waveCornerDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_WaveCorner_Done, false);
            waveStileDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_WaveStile_Done, false);
            platStileDestroyed = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_Plat_PileDriver_Stile_Destroyed, false);
            barrelPuzzleDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_Barrel_Puzzle_Done, false);
            igorDefeated = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.BR_Arena_Done, false);
            bombExploded = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.TS_Bomb_Exploded, false);
            barricadeCutsceneDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_Barricade_Cutscene_Played, false);

            // (666, 666, 666) is the default returned when no position was saved. Only a loaded
            // value different from it moves the bin, so a bin saved at exactly that point keeps
            // its scene position.
            Vector3 trashBinJunkiePos = SaveGameManager.LoadIdentifier<Vector3>(SaveGameIdentifier.SM_TrashBin_Junkie_Position, new Vector3(666, 666, 666));
            if (trashBinJunkiePos != new Vector3(666, 666, 666))
            {
                trashBinJunkie.transform.position = trashBinJunkiePos;
            }

            Vector3 trashBinStilePos = SaveGameManager.LoadIdentifier<Vector3>(SaveGameIdentifier.SM_TrashBin_Stile_Position, new Vector3(666, 666, 666));
            if (trashBinStilePos != new Vector3(666, 666, 666))
            {
                trashBinStile.transform.position = trashBinStilePos;
            }

            Vector3 trashBinCornerPos = SaveGameManager.LoadIdentifier<Vector3>(SaveGameIdentifier.SM_TrashBin_Corner_Position, new Vector3(666, 666, 666));
            if (trashBinCornerPos != new Vector3(666, 666, 666))
            {
                trashBinCorner.transform.position = trashBinCornerPos;
            }

            // Groups are applied in this order. An object listed in several groups ends in the
            // state set by the last group that touches it: one in both igorDefeatedToActivate and
            // bombExplodedToDisable, with both flags true, ends inactive.
            if (junkieSequenceDone)
            {
                foreach (GameObject obj in junkieObjectReferences)
                {
                    // A null slot is logged on the Errors channel and skipped, so the remaining
                    // objects are still switched; the same check repeats in every loop below.
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }

                foreach (GameObject obj in afterJunkieArenaToActivate)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(true);
                }
            }

            // This hides the slime itself first, then every object in slime1Disable.
            if (slime1Destroyed)
            {
                // Set objects
                slime1Reference.SetActive(false);

                foreach (GameObject obj in slime1Disable)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }
            }
            
            // Besides hiding the slime wave objects, this opens both gateSlimeEnd and gateTrashBin
            // with OpenDoor(true).
            if (waveSlimeDone)
            {
                // Set objects
                foreach (GameObject obj in slimeObjects)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }

                // Set doors
                gateSlimeEnd.OpenDoor(true);
                gateTrashBin.OpenDoor(true);
            }

            // This hides the corner wave objects, then opens both corner gates.
            if (waveCornerDone)
            {
                // Set objects
                foreach (GameObject obj in cornerObjects)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }

                // Open doors
                gateCornerStart.OpenDoor(true);
                gateGateCornerEnd.OpenDoor(true);
            }

            // Both branches set the shop objects, both lights and the camera zone explicitly, so
            // the scene's starting state for these makes no difference.
            if (waveStileDone)
            {
                // Set objects
                foreach (GameObject obj in stileObjects)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }

                foreach (GameObject obj in stileObjectsToActivate)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(true);
                }

                // Set doors
                gateStileStart.OpenDoor(true);
                gateStileEnd.OpenDoor(true);

                // Re-enable shop
                foreach (GameObject obj in shopObjects)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(true);
                }

                shopTurnedOnLight.SetActive(true);
                shopTurnedOffLight.SetActive(false);
                shopCameraZone.SetActive(false);
            }
            else
            {
                // Before the stile wave is done, the shop is hidden, the turned-off light is shown
                // and shopCameraZone is enabled.
                foreach (GameObject obj in shopObjects)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }

                shopTurnedOnLight.SetActive(false);
                shopTurnedOffLight.SetActive(true);
                shopCameraZone.SetActive(true);
            }

            if (platStileDestroyed)
            {
                // Destroy removes the platform outright, unlike the SetActive calls used for every
                // other group.
                Destroy(platStile);
            }

            if (barrelPuzzleDone)
            {
                foreach (GameObject obj in barrelPuzzleDisable)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }
            }

            // A true flag activates igorDefeatedToActivate first, then deactivates
            // igorDefeatedToDisable.
            if (igorDefeated)
            {
                foreach (GameObject obj in igorDefeatedToActivate)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(true);
                }

                foreach (GameObject obj in igorDefeatedToDisable)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }
            }

            if (bombExploded)
            {
                // The train station gate uses OpenDoorOverride rather than the OpenDoor(true) used
                // for the other gates.
                trainStationGate.OpenDoorOverride();

                foreach (GameObject obj in bombExplodedToActivate)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(true);
                }

                foreach (GameObject obj in bombExplodedToDisable)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }
            }

            // Like the groups above, this activates its first list and then disables the second.
            if (barricadeCutsceneDone)
            {
                foreach (GameObject obj in barricadeCutsceneObjectsToActivate)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(true);
                }

                foreach (GameObject obj in barricadeCutsceneObjectsToDisable)
                {
                    if (obj == null)
                    {
                        Logger.Log(Channel.Errors, "An object was null and probably wasn't supposed to be.");
                        continue;
                    }

                    obj.SetActive(false);
                }
            }

            // This runs last, after every flag has been applied to the scene.
            StartCoroutine(SetFunicolarPosition());
        }

        /// <summary>
        /// Waits through four end-of-frame yields before reading _p1's position, so the check runs
        /// after those frames rather than during Start.
        /// </summary>
        System.Collections.IEnumerator SetFunicolarPosition()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // Check the player position relatively to the middle point, and place the funicolar at the appropriate point
            if (_p1.transform.position.z > middlePoint.transform.position.z)
            {
                // Only z is compared: a player at z 12 with a middle point at z 5 sends the
                // funicolar to its end, while a player level with or behind the middle point sends
                // it to its start.
                funicolar.MoveToEnd();
            }
            else
            {
                funicolar.MoveToStart();
            }
        }
    }
}
