/*
 * Restores the boar ring arena from saved flags on enable. After a first attempt, one intro
 * cutscene is dropped. Once the boar wave has started, the main waves are cut to the last one.
 * After igor is defeated, objects are switched and the gate is opened. The manager also listens
 * for wave starts to record the first attempt. In Start it chooses which dialogue prompt is
 * active.
 */
using ProBuilder2.Common;
using UnityEngine;


namespace ZalveLor.SaveGame {
    public class BoarRingDataManager : BaseBehaviour {
        [Header("Main Wave")] 
        public bool waveAttempted;
        public bool igorDefeated;
        public CutscenesSequenceCtrl introSequence;
        public int introCutsceneToRemove;
        public GameObject[] igorDefeatedToActivate, igorDefeatedToDisable;
        public GameObject igorDefeatedSkeleton;
        public GateCtrl arenaGate;
        public SpawnWavesManager mainWaves;
        private WavesListeningManager _wlm;
        public int boarWaveIndex;
        public bool boarWaveAttempted;

        [Header("Last Dialogue Loop")] 
        public bool lastDialogueDone;
        public InteractablePromptCtrl promptKeyDialogue, promptLoopDialogue;
        public DialogueActorCtrl igorDialogueActorKey, igorDialogueActorLoop;

        void OnEnable() {
            _wlm = FindObjectOfType<WavesListeningManager>();
            // Subscribes only if a WavesListeningManager exists, and OnDisable checks the same way
            // before unsubscribing.
            if (_wlm) _wlm.WaveStarted += OnWaveStarted;

            waveAttempted = SaveGameManager.LoadIdentifier(SaveGameIdentifier.BR_Arena_Attempted_At_Least_Once, false);
            igorDefeated = SaveGameManager.LoadIdentifier(SaveGameIdentifier.BR_Arena_Done, false);
            lastDialogueDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.BR_Igor_Last_Dialogue_Done, false);
            boarWaveAttempted =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.BR_Igor_Wave_Started_Once, false);
            if (waveAttempted) {
                CutsceneCtrl[] cutscenes = introSequence.cutscenes;
                // Removes the cutscene at introCutsceneToRemove and assigns the shortened array
                // back to the sequence.
                cutscenes = pbUtil.RemoveAt(cutscenes, introCutsceneToRemove);
                introSequence.cutscenes = cutscenes;
            }

            if (boarWaveAttempted) {
                // Keeps only the final wave: for example, waves [A, B, C] become [C].
                mainWaves.waves = new[] {mainWaves.waves[mainWaves.waves.Length - 1]};
            }

            // When defeated, the listed objects are toggled, the skeleton is shown and the gate is
            // forced open. Otherwise only the skeleton is hidden, and the lists keep their scene
            // state.
            if (igorDefeated) {
                foreach (GameObject o in igorDefeatedToActivate) {
                    o.SetActive(true);
                }

                foreach (GameObject o in igorDefeatedToDisable) {
                    o.SetActive(false);
                }

                igorDefeatedSkeleton.SetActive(true);
                arenaGate.OpenDoorOverride();
            }
            else {
                igorDefeatedSkeleton.SetActive(false);
            }
        }

        void OnDisable() {
            if (_wlm) _wlm.WaveStarted -= OnWaveStarted;
        }

        void Start() {
            if (igorDefeated) {
                // The loop prompt replaces the key prompt only once the last dialogue is done.
                // Start changes nothing while igor is undefeated.
                if (lastDialogueDone) {
                    ActivateIgorLoopDialogue(true);
                }
                else {
                    ActivateIgorLoopDialogue(false);
                }
            }
        }

        private void OnWaveStarted(object sender, WavesListeningManager.WaveEventArgs e) {
            if (e.wave == null) {
                Logger.Log(Channel.Event, "Wave in callback was null for some reason?");
                return;
            }

            // Matches by object name, so only a wave named like mainWaves marks the arena as
            // attempted, and the flag is saved immediately.
            if (e.wave.name == mainWaves.name) {
                Logger.Log(Channel.General, "Wave start detected");
                SaveGameManager.SaveIdentifier(SaveGameIdentifier.BR_Arena_Attempted_At_Least_Once, true);
                waveAttempted = true;
            }
        }

        public void ActivateIgorLoopDialogue(bool activate) {
            // Exactly one of the two prompts is active after each call.
            promptKeyDialogue.gameObject.SetActive(!activate);
            promptLoopDialogue.gameObject.SetActive(activate);
        }
    }
}
