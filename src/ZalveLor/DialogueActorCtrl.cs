using ZalveLor.Sensors;
using UnityEngine;
using ZalveLor.SaveGame;
using UnityEngine.Audio;
using System.Collections;
using System;

namespace ZalveLor
{
    public class DialogueActorCtrl : PropCtrl
    {
        public DialogueConversation conversation;
        public PlayerSensor trigger;
        public bool promptBeforeStart;
        public bool reUsable;
        public GameObject promptKeySprite;
        public GameObject[] activateObjectsEnd;
        public PropCtrl[] triggerPropsEnd;
        public CutscenesSequenceCtrl triggerCutsceneStart;
        public CutscenesSequenceCtrl triggerCutsceneEnd;
        public string setSoundtrackEnd;
        public bool keepPitchUnchanged;
        public string mainPlayerFsmEventEnd;
        public SaveGameIdentifier[] saveGameIds;

        private DialogueManager _dm;
        private PlayersManager _pm;
        private SoundtrackManager _soundtrack;

        public bool Used { get; set; }

        public event EventHandler DialogueFinished;

        private bool _canGetPromptInput;

        private void Awake()
        {
            _dm = FindObjectOfType<DialogueManager>();
            _pm = FindObjectOfType<PlayersManager>();
            _soundtrack = FindObjectOfType<SoundtrackManager>();

            if (promptBeforeStart)
                promptKeySprite.GetComponent<SpriteRenderer>().enabled = false;
        }

        private void OnEnable()
        {
            if (trigger != null)
            {
                trigger.PlayerFound += OnPlayerFound;
                trigger.PlayerLost += OnPlayerLost;
            }
        }

        private void OnDisable()
        {
            if (trigger != null)
            {
                trigger.PlayerFound -= OnPlayerFound;
                trigger.PlayerLost -= OnPlayerLost;
            }
        }

        private void Update()
        {
            if (triggerCutsceneStart != null)
                triggerCutsceneStart.dialogSequence = true;
            if (triggerCutsceneEnd != null)
                triggerCutsceneEnd.dialogSequence = true;

            if (_canGetPromptInput)
            {
#if UNITY_STANDALONE
                var action = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Punch);
#elif UNITY_ANDROID
            var action = InputManager.GetInputDown(InputManager.InputSource.TouchElement, InputManager.InputAction.Punch);
#endif
                if (action)
                {
                    _canGetPromptInput = false;
                    promptKeySprite.GetComponent<SpriteRenderer>().enabled = false;
                    TriggerDialogue();
                }
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "dialogue_icon.tiff");
        }

        private void OnDrawGizmosSelected()
        {
            if (trigger != null)
                Gizmos.DrawLine(transform.position, trigger.transform.position);
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Rhino || _dm.dialogueHappening)
                return;

            if (promptBeforeStart)
            {
                promptKeySprite.GetComponent<SpriteRenderer>().enabled = true;
                _canGetPromptInput = true;
            }
            else
                TriggerDialogue();
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (promptBeforeStart)
            {
                _canGetPromptInput = false;
                promptKeySprite.GetComponent<SpriteRenderer>().enabled = false;
            }            
        }

        private IEnumerator DoTriggerDialogue()
        {
            if (!reUsable)
            {
                if (Used)
                    yield break;
                Used = true;
            }

            _dm.DialogueFinished += OnManagerDialogueFinished;
            if (triggerCutsceneStart != null)
                StartCoroutine(triggerCutsceneStart.DoPlay());
            DialogueManager.Instance.StartDialogue(conversation);
        }

        private IEnumerator DoEndDialogue()
        {
            // Deactivate loop in case the cutscene is still running in the background so the coroutine will exit when this cutscene ends.
            if (triggerCutsceneStart != null)
            {
                CutsceneCtrl cutscene0 = triggerCutsceneStart.GetCurrentCutscene();
                if (cutscene0.loop)
                {
                    cutscene0.loop = false;
                    cutscene0.CutsceneEnded += OnCutsceneEnded;
                }
            }

            if (triggerCutsceneEnd != null)
            {
                StartCoroutine(triggerCutsceneEnd.DoPlay());
                triggerCutsceneEnd.SequenceEnded += OnEndSequenceEnded;
            }
            else
            {
                if (_dm != null)
                    _dm.TriggerDialogueActorFinished(this);
            }
            yield break;
        }

        private void OnCutsceneEnded(object sender, EventArgs e)
        {
        }

        private void OnEndSequenceEnded(object sender, EventArgs e)
        {
            if (_dm != null)
            {
                _dm.TriggerDialogueActorFinished(this);
                if (triggerCutsceneEnd != null)
                    triggerCutsceneEnd.SequenceEnded -= OnEndSequenceEnded;
                else
                    Debug.LogError("trigger cutscene end should not be null at this point.");
            }
        }
        
        private void OnManagerDialogueFinished(object sender, EventArgs e)
        {
            foreach (var go in activateObjectsEnd)
                go.SetActive(true);

            if (!String.IsNullOrEmpty(mainPlayerFsmEventEnd))
            {
                _pm.MainPlayer.FsmCtrl.CurrFsm = _pm.MainPlayer.actionsFsm;
                _pm.MainPlayer.actionsFsm.Fsm.Event(mainPlayerFsmEventEnd);
            }

            foreach (var prop in triggerPropsEnd)
                prop.ActivateProp();

            if (_soundtrack != null && !string.IsNullOrEmpty(setSoundtrackEnd))
            {
                _soundtrack.PlayTrack(setSoundtrackEnd, null, keepPitchUnchanged, string.Empty, null);
            }

            foreach (var saveGameId in saveGameIds)
                SaveGameManager.SaveIdentifier(saveGameId, true, string.Empty);

            DialogueFinished?.Invoke(this, EventArgs.Empty);
            _dm.DialogueFinished -= OnManagerDialogueFinished;
            StartCoroutine(DoEndDialogue());
        }

        public void TriggerDialogue()
        {
            if (_dm != null && _dm.dialogueHappening)
                return;
            if (_dm != null)
                _dm.TriggerDialogueActorStarted(this);
            StartCoroutine(DoTriggerDialogue());
        }

        public override void EnableProp()
        {            
        }

        public override void ActivateProp(float delay = 0)
        {
            TriggerDialogue();
        }

        public override void PropUsed()
        {
            
        }
    }
}
