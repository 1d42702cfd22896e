/*
 * Restores the train station's arenas and slime puzzle from saved flags each time the component is
 * enabled. Each section reads its SaveGameManager identifier with a default of false. When the
 * flag is true, the section deactivates its listed objects and opens its gates with
 * OpenDoor(false). The bomb flag instead hides the bomb and its place and picks one of two
 * positions for the enemy group. Nothing is written back to the save here.
 */
using ZalveLor.CharacterSpecific;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.SaveGame {
    /// <summary>
    /// Every array and gate of a section whose flag is true must be assigned, and the enemy group
    /// and both enemy points are used on every enable.
    /// </summary>
    public class TrainStationDataManager : BaseBehaviour {
        [Header("Slime Puzzle")] 
        public bool             slimePuzzleDone;
        public GameObject[]     slimePuzzleDeactivate;

        [Header("Streets")] 
        public bool             arenaStreetsDone;
        public GameObject[]     arenaStreetsDisable;
        public GateCtrl         streetsMainGate;
        public GateCtrl         streetsBigGate;

        [Header("Bomb")] 
        public bool             arenaBombDone;
        public GameObject[]     arenaBombDisable;
        
        public GateCtrl         bombaLeftGate;
        public GateCtrl         bombaRightGate;
        public GateCtrl         bombaUpGate;

        public bool             bombDestroyed;
        public BombPlaceCtrl    bombPlace;
        public GameObject       bombObject;
        public GameObject       enemiesGroup;
        public Transform        pointEnemiesBefore;
        public Transform        pointEnemiesAfter;
        
        [Header("Ring")] 
        public bool             arenaRingDone;
        public GameObject[]     arenaRingDisable;
        public GateCtrl         ringMainGate;

        [Header("Right Streets")] 
        public bool             arenaRightStreetsDone;
        public GameObject[]     arenaRightStreetsDisable;
        public GateCtrl         rightStreetsMainGate;

        private void OnEnable() {
            // The slime puzzle's flag is stored under the TS_Barrel_Puzzle_Done identifier.
            this.slimePuzzleDone =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TS_Barrel_Puzzle_Done, false);

            if (this.slimePuzzleDone) {
                foreach (GameObject go in this.slimePuzzleDeactivate) {
                    go.SetActive(false);
                }
            }
            
            this.arenaStreetsDone =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TS_Arena_Streets_Done, false);

            if (this.arenaStreetsDone) {
                foreach (GameObject go in this.arenaStreetsDisable) {
                    go.SetActive(false);
                }
                
                this.streetsMainGate.OpenDoor(false);
                this.streetsBigGate.OpenDoor(false);
            }
            
            this.arenaBombDone =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TS_Arena_Bomb_Done, false);

            // Only the left and up bomb gates open here; bombaRightGate opens with the ring arena
            // below.
            if (this.arenaBombDone) {
                foreach (GameObject go in this.arenaBombDisable) {
                    go.SetActive(false);
                }
                
                this.bombaLeftGate.OpenDoor(false);
                this.bombaUpGate.OpenDoor(false);
            }
            
            this.bombDestroyed =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TS_Bomb_Exploded, false);

            // The enemy group is moved on every enable: to pointEnemiesAfter once the bomb has
            // exploded, and to pointEnemiesBefore otherwise.
            if (this.bombDestroyed) {
                this.bombPlace.DisableMeshesAndColliders();
                this.bombObject.SetActive(false);
                this.enemiesGroup.transform.position = this.pointEnemiesAfter.position;
            } else {
                this.enemiesGroup.transform.position = this.pointEnemiesBefore.position;
            }
            
            this.arenaRingDone =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TS_Arena_Ring_Done, false);

            if (this.arenaRingDone) {
                foreach (GameObject go in this.arenaRingDisable) {
                    go.SetActive(false);
                }
                
                this.ringMainGate.OpenDoor(false);
                this.bombaRightGate.OpenDoor(false);
            }
            
            this.arenaRightStreetsDone =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TS_Arena_RightStreets_Done, false);

            if (this.arenaRightStreetsDone) {
                foreach (GameObject go in this.arenaRightStreetsDisable) {
                    go.SetActive(false);
                }
                
                this.rightStreetsMainGate.OpenDoor(false);
            }
        }
    }
}
