/*
 * Restores the train crash level from saved progress and records new progress as it happens.
 * OnEnable subscribes to a logo sensor and to the death events of two slimes and a tutorial sheep,
 * and each handler writes a true flag through SaveGameManager.SaveIdentifier. Start, which Unity
 * calls after OnEnable, reads the flags back with a default of false. For each section already
 * cleared it hides, destroys or switches on scene objects. It then uses the rhinoTransformed value
 * of the scene's GlobalDataManager to pick which end-of-train blockers and tips are shown.
 */
using ZalveLor.CharacterSpecific;
using ZalveLor.Sensors;

using UnityEngine;
using UnityEngine.Serialization;

namespace ZalveLor.SaveGame {
    /// <summary>
    /// Start assigns each public bool from its saved identifier, so a value set on one of them in
    /// the Inspector does not survive into play.
    /// </summary>
    public class TrainCrashDataManager : BaseBehaviour {
        [Header("Game Logo")] 
        public bool             logoPassed;

        public GameObject       logoReference;
        /// <summary>
        /// Its PlayerFound event hides the logo and saves TC_Logo_Passed.
        /// </summary>
        public PlayerSensor     logoDisappearSensor;
        
        [Header("Sheep Beginning")] 
        public bool             firstSheepEncountered;

        public GameObject[]     firstSheepObjects;

        [Header("Stomp Tutorial")] 
        public bool             tutorialSheepKilled;

        /// <summary>
        /// Its Death event saves TC_Sheep_Stomp_Killed; on a later load the sheep's whole
        /// GameObject is deactivated.
        /// </summary>
        public PlayerController tutorialSheep;

        [Header("Slime 1")] 
        public bool             slime1Destroyed;

        /// <summary>
        /// The Death event of its PlayerCtrl saves TC_Slime1_Destroyed; slime1Reference and
        /// slime1ObjectsDestroy are the objects destroyed on a later load.
        /// </summary>
        public SlimeCtrl        slimeBall1;
        public GameObject       slime1Reference;

        public GameObject[]     slime1ObjectsDestroy;

        [Header("Vivian Running Cutscene")] 
        public bool             vivianRunningCutsceneDone;

        public GameObject       vivianRunningCutsceneReference;
        
        [Header("Chase Sequence")] 
        public bool             chaseSequenceDone;

        /// <summary>
        /// The attribute makes data serialized under the field name chaseSequenceObjects load into
        /// this field.
        /// </summary>
        [FormerlySerializedAs("chaseSequenceObjects")]
        public GameObject[]     chaseSequenceToDisable;
        public GameObject[]     chaseSequenceToEnable;
        public GameObject       endTrainCollider;
        public GameObject       endTrainBlockCollider;

        /// <summary>
        /// Its GameObject is left active only while rhinoTransformed is false, like
        /// endTrainCollider.
        /// </summary>
        public PlayerGeneratorCtrl
                                endTrainSheepGenerator;

        [Header("Slime 2")] 
        public bool             slime2Destroyed;

        public SlimeCtrl        slimeBall2;
        public GameObject       slime2Reference;

        public GameObject[]     barrelsReferences;

        [Header("Uppercut Platform")] 
        public bool             uppercutPlatformDestroyed;

        public GameObject       uppercutPlatformReference;

        [Header("Hole Tips")] 
        public GameObject       villagerDialogue;

        public GameObject       villagerCharacter;
        public GameObject       questionMarkTip;

        [Header("Puzzle Area")] 
        public bool             slimePuzzleDestroyed;

        public GameObject       slimePuzzleReference;
        public GameObject[]     slimePuzzleObjectsDestroy;

        public GateCtrl         slimePuzzleGate;

        private GlobalDataManager
                                _gdm;

        private SoundtrackManager
                                _sm;

        /// <summary>
        /// Each subscription is skipped when its source is unassigned, and OnDisable removes the
        /// same handlers under the same checks, so disabling and re-enabling the component leaves
        /// each handler registered once.
        /// </summary>
        private void OnEnable() {
            if (this.logoDisappearSensor != null) {
                this.logoDisappearSensor.PlayerFound += this.OnLogoPlayerFound;
            }

            if (this.slimeBall1 != null) {
                this.slimeBall1.PlayerCtrl.Death += this.OnSlime1Death;
            }

            if (this.slimeBall2 != null) {
                this.slimeBall2.PlayerCtrl.Death += this.OnSlime2Death;
            }

            if (this.tutorialSheep != null) {
                this.tutorialSheep.Death += this.OnTutorialSheepDeath;
            }
        }
        
        private void OnDisable() {
            if (this.logoDisappearSensor != null) {
                this.logoDisappearSensor.PlayerFound -= this.OnLogoPlayerFound;
            }

            if (this.slimeBall1 != null) {
                this.slimeBall1.PlayerCtrl.Death -= this.OnSlime1Death;
            }

            if (this.slimeBall2 != null) {
                this.slimeBall2.PlayerCtrl.Death -= this.OnSlime2Death;
            }

            if (this.tutorialSheep != null) {
                this.tutorialSheep.Death -= this.OnTutorialSheepDeath;
            }
        }

        /// <summary>
        /// The three death handlers ignore which controller died; each one only reacts to the
        /// object it was attached to in OnEnable.
        /// </summary>
        private void OnTutorialSheepDeath(PlayerController obj) {
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.TC_Sheep_Stomp_Killed, true);
        }

        private void OnSlime2Death(PlayerController obj) {
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.TC_Slime2_Destroyed, true);
        }

        private void OnSlime1Death(PlayerController obj) {
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.TC_Slime1_Destroyed, true);
        }

        /// <summary>
        /// Only logoReference is null-checked here; every other reference used under a true flag
        /// must be assigned. The villager, tip, collider and generator fields and a
        /// GlobalDataManager in the scene are used on every load. A missing one throws partway, and
        /// the sections after it are not restored.
        /// </summary>
        void Start() {
            this._sm = FindObjectOfType<SoundtrackManager>();

            // A default of false means a save without these identifiers shows every section in its
            // starting state.
            this.logoPassed                 = SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_Logo_Passed, false);
            this.tutorialSheepKilled        = SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_Sheep_Stomp_Killed,
                                                                             false);
            this.firstSheepEncountered      = SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_Sheep_Encountered,
                                                                             false);
            this.slime1Destroyed            = SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_Slime1_Destroyed,
                                                                             false);
            this.vivianRunningCutsceneDone  =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_Vivian_Running_Cutscene_Done, false);
            this.slime2Destroyed            = SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_Slime2_Destroyed,
                                                                             false);
            this.uppercutPlatformDestroyed =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_PlatTube_Destroyed, false);
            this.chaseSequenceDone          = SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_ChaseSequence_Done,
                                                                             false);
            this.slimePuzzleDestroyed =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TC_Slime_Puzzle_Destroyed, false);

            if (this.logoPassed && this.logoReference != null) {
                this.logoReference.SetActive(false);
            }

            // Only TC_Logo_Passed, TC_Sheep_Stomp_Killed and the two slime flags are written in
            // this class; the other flags are only read here.
            if (this.firstSheepEncountered) {
                foreach (GameObject toDisable in this.firstSheepObjects) {
                    toDisable.SetActive(false);
                }
            }

            if (this.tutorialSheepKilled) {
                this.tutorialSheep.gameObject.SetActive(false);
            }

            // Cleared slimes and their related objects are destroyed with Destroy rather than
            // deactivated with SetActive.
            if (this.slime1Destroyed) {
                Destroy(this.slime1Reference);

                foreach (GameObject toDestroy in this.slime1ObjectsDestroy) {
                    Destroy(toDestroy);
                }
            }

            if (this.vivianRunningCutsceneDone) {
                this.vivianRunningCutsceneReference.SetActive(false);
            }

            if (this.slime2Destroyed) {
                Destroy(this.slime2Reference);

                foreach (GameObject barrel in this.barrelsReferences) {
                    barrel.SetActive(false);
                }
            }

            if (this.uppercutPlatformDestroyed) {
                Destroy(this.uppercutPlatformReference);
            }

            // A finished chase swaps the two object sets and sets the SoundtrackManager's volume
            // to 0; _sm is used only here, so a missing SoundtrackManager matters only when this
            // flag is true.
            if (this.chaseSequenceDone) {
                foreach (GameObject toDisable in this.chaseSequenceToDisable) {
                    toDisable.SetActive(false);
                }

                foreach (GameObject toEnable in this.chaseSequenceToEnable) {
                    toEnable.SetActive(true);
                }

                this._sm.AudioSource.volume = 0f;
            }

            // The gate is opened through OpenDoorOverride and then has propEnabled set to false.
            if (this.slimePuzzleDestroyed) {
                Destroy(this.slimePuzzleReference);

                foreach (GameObject barrel in this.slimePuzzleObjectsDestroy) {
                    Destroy(barrel);
                }

                this.slimePuzzleGate.OpenDoorOverride();
                this.slimePuzzleGate.propEnabled = false;
            }

            // When rhinoTransformed is true, the villager, its dialogue and the block collider are
            // shown, and the question mark tip, the end train collider and the sheep generator are
            // hidden; when it is false, each takes the opposite state.
            this._gdm = FindObjectOfType<GlobalDataManager>();

            this.villagerCharacter.SetActive(this._gdm.rhinoTransformed);
            this.villagerDialogue.SetActive(this._gdm.rhinoTransformed);
            this.questionMarkTip.SetActive(!this._gdm.rhinoTransformed);
            this.endTrainCollider.gameObject.SetActive(!this._gdm.rhinoTransformed);
            this.endTrainBlockCollider.gameObject.SetActive(this._gdm.rhinoTransformed);
            this.endTrainSheepGenerator.gameObject.SetActive(!this._gdm.rhinoTransformed);
        }

        /// <summary>
        /// Hides the logo at once instead of waiting for a reload, and saves TC_Logo_Passed so
        /// Start hides it on every later load.
        /// </summary>
        private void OnLogoPlayerFound(object sender, PlayerSensorEventArgs e) {
            if (this.logoReference != null) {
                this.logoReference.SetActive(false);
            }

            SaveGameManager.SaveIdentifier(SaveGameIdentifier.TC_Logo_Passed, true);
        }
    }
}
