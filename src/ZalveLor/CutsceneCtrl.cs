/*
 * Plays one Timeline cutscene as a single coroutine that runs at most once per instance. Awake
 * hides the cutscene objects. Play, whether from Awake, the sensor or a sequence, fades to a
 * colour, shows the objects, disables the players for Playable cutscenes and applies the start
 * actions: object toggles, props, music, video, sound, gates and spawns. It then plays the
 * PlayableDirector and waits for its duration minus the fade-out, or until a finished dialogue
 * clears loop. The end actions mirror the start ones. It then saves identifiers, raises the end
 * events and either loads a level or restores input, HUD and pause menu before deactivating
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using System.Collections;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;
using ZalveLor.Sensors;
using ZalveLor.SaveGame;
using UnityEngine.Audio;

namespace ZalveLor
{
    /// <summary>
    /// Guarantees that the GetComponent fallback in Awake finds a director when playableDirector is
    /// left empty.
    /// </summary>
    [RequireComponent(typeof(PlayableDirector))]
    public class CutsceneCtrl : BaseBehaviour
    {
        [Header("Main Settings")]
        public CutsceneType type;

        /// <summary>
        /// Optional override; when null, Awake uses the PlayableDirector on this object.
        /// </summary>
        public PlayableDirector playableDirector;

        /// <summary>
        /// Seconds of the fade to colour before the objects appear and of the fade back once the
        /// director starts; zero skips both, and so does ManagedBySequence. Reset sets both
        /// durations to 0.3.
        /// </summary>
        public float fadeInDuration;
        /// <summary>
        /// Subtracted from the director duration so the fade to colour overlaps the end of the
        /// timeline, and also used for the final fade back to transparent.
        /// </summary>
        public float fadeOutDuration;

        /// <summary>
        /// When null, every direct child of this transform is shown or hidden instead.
        /// </summary>
        public GameObject cutsceneObjectsParent;

        public AudioSource mainAudioSource;

        public PlayerSensor triggerSensor;

        public bool playOnAwake;
        public bool loop;
        /// <summary>
        /// Subscribed only while DoPlay runs; its DialogueFinished event clears loop, which ends
        /// the looping wait.
        /// </summary>
        public DialogueActorCtrl dialogueFinishedBreaksLoop;

        /// <summary>
        /// When true, a Playable cutscene leaves both players disabled and skips their reset, end
        /// event and repositioning.
        /// </summary>
        public bool keepPlayersDisabledEnd;

        /// <summary>
        /// Set as soon as DoPlay starts, so any later Play call returns at once.
        /// </summary>
        public bool played;

        [Header("FSM Start")]
        public string mainPlayerEventStart;
        /// <summary>
        /// Seconds waited before mainPlayerEventStart is sent; this runs alongside the cutscene and
        /// does not delay it.
        /// </summary>
        public float mainPlayerEventStartDelay;

        [Header("Activate Objects Start")]
        public GameObject[] activateObjectsStart;
        public GameObject[] disableObjectsStart;

        [Header("Triggers Start")]
        public SpawnCutsceneElement[] spawnPlayersStart;
        public PropCtrl[] triggerPropsStart;
        /// <summary>
        /// An entry whose targetState is Open opens its gate; any other state closes it.
        /// </summary>
        public SpawnWavesManager.GateStateTrigger[] gateStatesStart;

        [Header("Music Start")]
        public string setSongStart;
        public AudioMixerGroup overrideMixerChannelStart;
        public bool keepPitchUnchangedStart;
        public string setSongAfterSongStart;
        public bool resetOstVolumeStart;
        public string setSfxStart;

        /// <summary>
        /// Played through CutsceneSoundManager, after any start video has finished.
        /// </summary>
        public string setCutsceneAudioTrackStart;

        /// <summary>
        /// Played to completion before the director starts; Awake rewinds it to frame 0.
        /// </summary>
        [Header("Video Start")]
        public UnityEngine.Video.VideoPlayer setVideoStart;
        public UnityEngine.UI.RawImage startVideoRT;

        [Header("Activate Object End")]
        public GameObject[] activateObjectsEnd;
        public GameObject[] disableObjectsEnd;

        [Header("Positioning End")]
        public Transform mainPlayerEndPosition;

        /// <summary>
        /// Spawned after the players are re-enabled and positioned.
        /// </summary>
        public SpawnCutsceneElement[] spawnPlayersEnd;

        [Header("Triggers End")]
        public PropCtrl[] triggerPropsEnd;
        public SpawnWavesManager.GateStateTrigger[] gateStatesEnd;

        /// <summary>
        /// Sent to the main player's current FSM two frames after the RESET events.
        /// </summary>
        public string mainPlayerFsmEventEnd;

        [Header("Music End")]
        public string setSongEnd;
        public bool keepPitchUnchanged;
        public string setSfxEnd;
        /// <summary>
        /// Fades the current track before setSongEnd, if any, is started.
        /// </summary>
        public bool fadeOutMusicEnd;

        [Header("Video End")]
        public UnityEngine.Video.VideoPlayer setVideoEnd;
        public UnityEngine.UI.RawImage endVideoRT;

        [Header("Video End")]
        public UnityEngine.Video.VideoPlayer videoEnd;

        [Header("Level Loading End")]
        public Level endSceneLoad;
        public float endSceneLoadDelay;
        public string endSceneSpawnPoint;
        public bool forceSyncSceneLoad;

        [Header("Save Game IDs End")]
        public SaveGameIdentifier[] saveIdentifiersEnd;

        public bool isDialogueCutscene;

        PlayableDirector _pd;

        GameObject[] _cutsceneObjects;

        /// <summary>
        /// Looked up again in DoPlay if it is still null.
        /// </summary>
        PlayersManager _pm;

        SoundtrackManager _soundtrack;

        SoundFXManager _sfx;

        AudioManager _am;

        CutscenesManager _cm;

        WorldManager _wm;

        ZenroNix.UI.UIManager _uiManager;

        GameUIGroupCtrl _gameUiGroup;

        CutsceneSoundManager _csm;

        public event EventHandler CutsceneStarted;

        public event EventHandler CutsceneEnded;

        /// <summary>
        /// Set by CutscenesSequenceCtrl; it suppresses this cutscene's fade-in fades and its final
        /// fade back to transparent.
        /// </summary>
        public bool ManagedBySequence { get; set; }

        void Reset()
        {
            fadeInDuration = fadeOutDuration = 0.3f;
        }

        /// <summary>
        /// Looks up the managers once and hides the cutscene content, so nothing shows before Play.
        /// </summary>
        void Awake()
        {
            _pd = playableDirector != null ? playableDirector : GetComponent<PlayableDirector>();

            _soundtrack = FindObjectOfType<SoundtrackManager>();
            _sfx = FindObjectOfType<SoundFXManager>();
            _am = FindObjectOfType<AudioManager>();
            _csm = FindObjectOfType<CutsceneSoundManager>();

            _cm = FindObjectOfType<CutscenesManager>();

            _wm = FindObjectOfType<WorldManager>();

            _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
            _gameUiGroup = FindObjectOfType<GameUIGroupCtrl>();

            if (cutsceneObjectsParent != null)
            {
                cutsceneObjectsParent.SetActive(false);
            }
            else
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(false);
                }
            }

            // Rewinds both videos so the first frame is ready when PlayVideo shows them.
            if(setVideoStart != null)
            {
                setVideoStart.frame = 0;
            }
            if(setVideoEnd != null)
            {
                setVideoEnd.frame = 0;
            }

            _pm = FindObjectOfType<PlayersManager>();

            // Runs last so that every manager reference, including _pm, is already set when DoPlay
            // starts.
            if (playOnAwake == true)
            {
                Play();
            }
        }

        /// <summary>
        /// Paired with OnDisable so the handler is attached only while this object is active.
        /// </summary>
        void OnEnable()
        {
            if (triggerSensor == null)
                return;

            triggerSensor.PlayerFound += OnPlayerFound;
        }

        void OnDisable()
        {
            if (triggerSensor == null)
                return;

            triggerSensor.PlayerFound -= OnPlayerFound;
        }

        /// <summary>
        /// Only the Rhino character starts the cutscene; other players entering the sensor are
        /// ignored.
        /// </summary>
        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Rhino)
            {
                Play();
            }
        }

        /// <summary>
        /// The coroutine belongs to this component, so deactivating the object stops it partway.
        /// </summary>
        public void Play()
        {
            StartCoroutine(DoPlay());
        }

        /// <summary>
        /// Public so that a sequence can yield on it and wait until the whole cutscene, end actions
        /// included, has finished.
        /// </summary>
        public IEnumerator DoPlay()
        {
            if (played == true)
            {
                yield break;
            }

            played = true;

            if (_uiManager != null)
            {
                // The pushed entry is popped at the end of a normal run; a run that ends in a
                // level load returns before that pop.
                _uiManager.PreventPauseMenuLoading = true;
                //Storing this prevention to the ui stack to avoid problems when this is disabled.
                _uiManager.PreventPauseMenuStack.Push(true);
            }

            // The HUD is hidden only for Playable cutscenes and is shown again near the end of a
            // normal run.
            if (_gameUiGroup != null && type == CutsceneType.Playable)
            {
                _gameUiGroup.ShowHUD(false);
            }

            if (!string.IsNullOrEmpty(mainPlayerEventStart))
            {
                StartCoroutine(TriggerMainPlayerStartEvent());
            }

            if (debug)
                Logger.Log(Channel.StateChanges, Priority.Low, LogTag + "DoPlay() - " + gameObject.name);

            if (dialogueFinishedBreaksLoop != null)
            {
                dialogueFinishedBreaksLoop.DialogueFinished += OnDialogueFinished;
            }

            // Gives each child camera an AudioListener if it has none, so the cutscene cameras can
            // carry the audio.
            foreach (Transform child in transform)
            {
                Camera c = child.GetComponentInChildren<Camera>(true);
                if (c == null)
                    continue;

                AudioListener al = c.GetComponent<AudioListener>();
                if (al == null)
                {
                    c.gameObject.AddComponent<AudioListener>();
                }
            }

            foreach (PlayableCharacterCtrl character in Utilities.GetAllPlayableCharacters())
            {
                character.PlayerCtrl.SpecificInputCtrl.StopVibration();
            }

            // Objects are shown only after the screen is covered, so the switch is hidden.
            if (fadeInDuration > 0 && !ManagedBySequence)
                yield return Fader.FadeToColor(fadeInDuration);

            if(cutsceneObjectsParent != null)
            {
                cutsceneObjectsParent.SetActive(true);
            }
            else
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(true);
                }
            }
            
            _pm = _pm == null ? FindObjectOfType<PlayersManager>() : _pm;

            PlayerController otherPlayer = _pm.SecondPlayer;
            // Only Playable cutscenes take control from the players; other types leave them active
            // during the timeline.
            if (type == CutsceneType.Playable)
            {
                _pm.MainPlayer.Enable(false);
                if (otherPlayer != null)
                {
                    otherPlayer.Enable(false);
                }
            }

            foreach (GameObject o in activateObjectsStart)
            {
                if (o == null)
                {
                    Debug.Log(LogTag + "o in activateObjectsStart was null, continuing");
                    continue;
                }

                o.SetActive(true);
            }

            foreach (GameObject o in disableObjectsStart)
            {
                if (o == null)
                {
                    Debug.Log(LogTag + "o in disableObjectsStart was null, continuing");
                    continue;
                }

                o.SetActive(false);
            }

            // Each prop is triggered with argument 0; null entries are logged and skipped, as in
            // the object lists above.
            foreach (PropCtrl p in triggerPropsStart)
            {
                if (p == null)
                {
                    Debug.Log(LogTag + "o in triggerPropsStart was null, continuing");
                    continue;
                }

                p.ActivateProp(0);
            }

            if (resetOstVolumeStart)
            {
                _soundtrack.AudioSource.volume = 1;
            }

            if (_soundtrack != null && !String.IsNullOrEmpty(setSongStart))
            {
                _soundtrack.PlayTrack(setSongStart, 0, keepPitchUnchangedStart, setSongAfterSongStart, overrideMixerChannelStart);
            }

            // Waits for the whole clip, so the director, the sound effect and the spawns all start
            // after the video.
            if (setVideoStart != null)
            {
                yield return PlayVideo(setVideoStart, startVideoRT);
            }

            if(_csm != null && !string.IsNullOrEmpty(setCutsceneAudioTrackStart))
            {
                _csm.PlayTrack(setCutsceneAudioTrackStart);
            }


            AudioClip fx = _sfx.GetSound(setSfxStart);
            _am.Play(fx, 1f);

            foreach(SpawnWavesManager.GateStateTrigger g in gateStatesStart)
            {
                if (g.targetState == GateCtrl.BinaryPropState.Open)
                {
                    g.gate.OpenDoor(false);
                }
                else
                {
                    g.gate.CloseDoor(false);
                }
            }

            // Each entry spawns in its own coroutine, so the director starts without waiting for
            // the spawns.
            foreach (SpawnCutsceneElement e in spawnPlayersStart)
            {
                SpawnElement(e);
            }

            // Not awaited: the timeline plays while the screen clears.
            if (fadeInDuration > 0 && !ManagedBySequence)
                Fader.FadeToTransparent(fadeInDuration);

            _pd.Play();

            if (CutsceneStarted != null)
                CutsceneStarted(this, EventArgs.Empty);

            if (_cm != null)
            {
                _cm.TriggerCutsceneStartedEvent(this);
            }

            // Example: a 5 s timeline with fadeOutDuration 0.3 waits 4.7 s, so the fade to colour
            // ends as the timeline does.
            float dur = (float)(_pd.duration - fadeOutDuration); 
                       
            if (loop == true)
            {
                if (debug)
                    Logger.Log(Channel.StateChanges, Priority.Low, LogTag + "Wait for loop to be false - " + gameObject.name);

                // Ignores the timeline length entirely; only OnDialogueFinished or an outside
                // write to loop continues.
                yield return new WaitUntil(() => loop == false);
            }
            else
            {
                if (debug)
                    Logger.Log(Channel.StateChanges, Priority.Low, LogTag + "Wait for playable to end - " + gameObject.name);

                // Matches the wait to the director's clock, so unscaled timelines are not
                // stretched by Time.timeScale.
                if (_pd.timeUpdateMode == DirectorUpdateMode.GameTime)
                {
                    yield return new WaitForSeconds(dur);
                }
                else
                {
                    yield return new WaitForSecondsRealtime(dur);
                }
            }

            if (fadeOutDuration > 0)
                yield return Fader.FadeToColor(fadeOutDuration);

            if (cutsceneObjectsParent != null)
            {
                cutsceneObjectsParent.SetActive(false);
            }
            else
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(false);
                }
            }
            
            if (type == CutsceneType.Playable && keepPlayersDisabledEnd == false)
            {
                PlayerController mainPlayer = _pm.MainPlayer;
                mainPlayer.Enable(true);
                // Both reset events are sent so the FSMs leave any state held over from before the
                // cutscene.
                mainPlayer.FsmCtrl.CurrFsm.Fsm.Event(FsmEvents.RESET);
                mainPlayer.FsmCtrl.CurrFsm.Fsm.Event(FsmEvents.G_RESET);
                if (!String.IsNullOrEmpty(mainPlayerFsmEventEnd))
                {
                    // Waits two frames so the resets are processed before the custom end event
                    // arrives.
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                    mainPlayer.FsmCtrl.CurrFsm.Fsm.Event(mainPlayerFsmEventEnd);
                }

                if (mainPlayerEndPosition != null)
                {
                    mainPlayer.SetPosition(mainPlayerEndPosition);
                }

                if (otherPlayer != null)
                {
                    otherPlayer.Enable(true);
                    otherPlayer.FsmCtrl.CurrFsm.Fsm.Event(FsmEvents.RESET);
                    otherPlayer.FsmCtrl.CurrFsm.Fsm.Event(FsmEvents.G_RESET);
                }
            }

            //Spawn after the players are positioned, just to avoid them spawning in another position than the cutscene.
            foreach (SpawnCutsceneElement e in spawnPlayersEnd)
            {
                SpawnElement(e);
            }
            
            foreach (PlayableCharacterCtrl character in Utilities.GetAllPlayableCharacters())
            {
                character.PlayerCtrl.SpecificInputCtrl.StopVibration();
            }

            foreach (GameObject o in activateObjectsEnd)
            {
                if (o == null)
                {
                    Debug.Log(LogTag + "o in activateObjectsEnd was null, continuing");
                    continue;
                }

                o.SetActive(true);
            }

            foreach (GameObject o in disableObjectsEnd)
            {
                if (o == null)
                {
                    Debug.Log(LogTag + "o in disableObjectsEnd was null, continuing");
                    continue;
                }

                o.SetActive(false);
            }

            foreach (PropCtrl p in triggerPropsEnd)
            {
                if (p == null)
                {
                    Debug.Log(LogTag + "p in triggerPropsEnd was null, continuing");
                    continue;
                }

                p.ActivateProp(0);
            }

            // Runs before setSongEnd, so a new end song follows the fade-out of the old track.
            if (fadeOutMusicEnd)
            {
                _soundtrack.FadeOutTrack();
            }

            if (_soundtrack != null && !String.IsNullOrEmpty(setSongEnd))
            {
                _soundtrack.PlayTrack(setSongEnd, 0, keepPitchUnchanged, string.Empty);
            }

            if (setVideoEnd != null)
            {
                yield return PlayVideo(setVideoEnd, endVideoRT);
            }

            AudioClip fx2 = _sfx.GetSound(setSfxEnd);
            _am.Play(fx2, 1f);

            foreach (SpawnWavesManager.GateStateTrigger g in gateStatesEnd)
            {
                if (g.targetState == GateCtrl.BinaryPropState.Open)
                {
                    g.gate.OpenDoor(false);
                }
                else
                {
                    g.gate.CloseDoor(false);
                }
            }

            foreach (SaveGameIdentifier id in saveIdentifiersEnd)
            {
                SaveGameManager.SaveIdentifier(id, true);
            }

            if (CutsceneEnded != null)
                CutsceneEnded(this, System.EventArgs.Empty);

            if (_cm != null)
            {
                _cm.TriggerCutsceneEndedEvent(this);
            }

            if (dialogueFinishedBreaksLoop != null)
            {
                dialogueFinishedBreaksLoop.DialogueFinished -= OnDialogueFinished;
            }

            // forceSyncSceneLoad picks the blocking loader over the async one; both receive the
            // same spawn point and delay.
            if (endSceneLoad != null)
            {
                if (forceSyncSceneLoad)
                {
                    _wm.LoadLevel(endSceneLoad, endSceneSpawnPoint, .001f);
                }
                else
                {
                    _wm.LoadLevelAsync(endSceneLoad, endSceneSpawnPoint, .001f);
                }
                yield break;
            }

            _pm.EnablePlayersInput(true);

            // Not skipped when fadeOutDuration is zero; the duration is simply passed on.
            if (!ManagedBySequence)
                yield return Fader.FadeToTransparent(fadeOutDuration);

            if (debug)
                Logger.Log(Channel.StateChanges, Priority.Low, LogTag + "Cutscene ended - " + gameObject.name);

            // Clears the flag and removes one stack entry, balancing the push made at the start.
            if (_uiManager != null)
            {
                _uiManager.PreventPauseMenuLoading = false;

                if (_uiManager.PreventPauseMenuStack.Count > 0)
                {
                    _uiManager.PreventPauseMenuStack.Pop();
                }
            }

            if (_gameUiGroup != null && type == CutsceneType.Playable)
            {
                _gameUiGroup.ShowHUD(true);
            }

            // Clears combo, rage and lock state that may have built up around the cutscene, so the
            // player resumes cleanly.
            if (type == CutsceneType.Playable)
            {
                if (_pm.MainPlayer.ComboCtrl != null)
                {
                    _pm.MainPlayer.ComboCtrl.ResetMoves();
                    _pm.MainPlayer.ComboCtrl.EndCombo();
                    _pm.MainPlayer.ComboCtrl.ResetRageLevel();
                }
                
                if(_pm.MainPlayer.AdrenalineCtrl != null)
                {
                    _pm.MainPlayer.AdrenalineCtrl.DisableLockMode();
                }
            }

            // Deactivating the object also stops any coroutine still running on this component,
            // such as an unfinished DoSpawnElements loop.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Attached only during DoPlay; it clears loop so the looping wait can continue to the end
        /// actions.
        /// </summary>
        void OnDialogueFinished(object sender, EventArgs e)
        {
            if (loop)
                loop = false;
        }

        #region Gizmos
        void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "cutscene_icon.tiff");
        }

        /// <summary>
        /// Draws a line to each direct child so the objects this cutscene toggles can be seen when
        /// it is selected.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            foreach (Transform child in transform)
            {
                Gizmos.DrawLine(this.transform.position, child.position);
            }
        }
        #endregion

        #region Spawn
        /// <summary>
        /// One spawn request: quantity instances of prefab, each placed at a randomly chosen spawn
        /// point and started with an FSM event.
        /// </summary>
        [Serializable]
        public class SpawnCutsceneElement
        {
            public GameObject prefab;
            public int quantity;
            public EnemyVersion spawnVersion;
            public float spawnDelay;
            public bool startFacingRight;
            public Transform[] availableSpawnPoints;

            public string startEvent;
        }

        void SpawnElement(SpawnCutsceneElement e)
        {
            StartCoroutine(DoSpawnElements(e));
        }

        /// <summary>
        /// Spawns one instance per frame. The prefab must carry a PlayerController, and
        /// availableSpawnPoints must not be empty.
        /// </summary>
        IEnumerator DoSpawnElements(SpawnCutsceneElement e)
        {
            for (int i = 0; i < e.quantity; i++)
            {
                GameObject inst = Instantiate(e.prefab);

                if (e.spawnVersion != null)
                {
                    CharacterSpecific.EnemyCtrl enemy = inst.GetComponent<CharacterSpecific.EnemyCtrl>();

                    if (enemy != null)
                    {
                        enemy.SetVersion(e.spawnVersion);
                    }
                }

                // The int overload of Random.Range excludes its upper bound; with 3 points the
                // index is 0, 1 or 2, and the same point may be picked twice.
                inst.transform.position = e.availableSpawnPoints[UnityEngine.Random.Range(0, e.availableSpawnPoints.Length)].position;

                PlayerController p = inst.GetComponent<PlayerController>();

                p.facingRight = e.startFacingRight;

                // Switches to the actions FSM first so that startEvent goes to that FSM.
                p.FsmCtrl.CurrFsm = p.FsmCtrl.ActionsFsm;

                p.FsmCtrl.CurrFsm.Fsm.Event(e.startEvent);

                yield return null;
            }
        }
        #endregion

        IEnumerator TriggerMainPlayerStartEvent()
        {
            yield return new WaitForSeconds(mainPlayerEventStartDelay);
            _pm.MainPlayer.TriggerReaction(mainPlayerEventStart);
        }

        /// <summary>
        /// Activates the video object if it is inactive and waits four frames for it to initialise.
        /// It then shows the target image, restarts playback and waits the clip length in scaled
        /// time before hiding both.
        /// </summary>
        IEnumerator PlayVideo(UnityEngine.Video.VideoPlayer p, UnityEngine.UI.RawImage targetImage)
        {
            if (p.gameObject.activeInHierarchy == false)
            {
                p.gameObject.SetActive(true);
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }

            targetImage.gameObject.SetActive(true);

            p.frame = 0;
            p.Play();

            float waitTime = (float)p.clip.length;
            yield return new WaitForSeconds(waitTime);

            p.gameObject.SetActive(false);
            targetImage.gameObject.SetActive(false);
        }
    }
}
