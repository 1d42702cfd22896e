/*
 * Coordinates a running dialogue. StartDialogue marks it as happening, builds the dialogue screen,
 * disables player input, blocks the pause menu and hides the HUD. StopDialogue reverses each of
 * these steps and then raises DialogueFinished. A start request is ignored while another dialogue
 * runs. The actor events only pass a DialogueActorCtrl to listeners and change no state here.
 */
using System;

namespace ZalveLor
{
    public class DialogueManager : BaseBehaviour
    {
        public bool dialogueHappening;
        public DialogueScreenCtrl dialogueScreen;
        
        private PlayersManager _pm;
        private bool _awoken;

        private GameUIGroupCtrl _gameUiGroup;
        
        private ZenroNix.UI.UIManager _uiManager;

        public static DialogueManager Instance { get; private set; }

        public event EventHandler DialogueFinished;
        public event EventHandler DialogueStarted;

        public event EventHandler<DialogueActorEventArgs> DialogueActorStarted;
        public event EventHandler<DialogueActorEventArgs> DialogueActorFinished;

        private void Awake()
        {
            if(!_awoken)
            {
                _awoken = true;
                Instance = this;
            }

			_uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
            _pm = FindObjectOfType<PlayersManager>();
            _gameUiGroup = FindObjectOfType<GameUIGroupCtrl>();
        }

        private void OnEnable()
        {
            // The screen starts hidden; Construct reactivates it when a dialogue begins.
            dialogueScreen.gameObject.SetActive(false);
        }

        public void StartDialogue(DialogueConversation conversation)
        {
            if (dialogueHappening)
                return;

            dialogueHappening = true;
            dialogueScreen.Construct(conversation);
            dialogueScreen.conversation = conversation;
            _pm.EnablePlayersInput(false);

            _uiManager.PreventPauseMenuLoading = true;
            // Each start pushes one entry onto the pause-prevention stack.
            _uiManager.PreventPauseMenuStack.Push(true);
            if (_gameUiGroup != null)
                _gameUiGroup.ShowHUD(false);

            DialogueStarted?.Invoke(this, EventArgs.Empty);
        }

        public void StopDialogue()
        {
            // StopDialogue does not check dialogueHappening, so a second call repeats every step,
            // including showing the HUD and raising DialogueFinished.
            dialogueHappening = false;
            dialogueScreen.Deconstruct();
            _pm.EnablePlayersInput(true);

            // The flag is cleared outright even if other entries remain on the stack.
            _uiManager.PreventPauseMenuLoading = false;
            // The count check means a stop without a matching start pops nothing.
            if (_uiManager.PreventPauseMenuStack.Count > 0)
                _uiManager.PreventPauseMenuStack.Pop();
            if (_gameUiGroup != null)
                _gameUiGroup.ShowHUD(true);

            DialogueFinished?.Invoke(this, EventArgs.Empty);
        }

        public void TriggerDialogueActorStarted(DialogueActorCtrl ctrl)
        {
            DialogueActorStarted?.Invoke(this, new DialogueActorEventArgs
            {
                actorCtrl = ctrl
            });
        }

        public void TriggerDialogueActorFinished(DialogueActorCtrl ctrl)
        {
            DialogueActorFinished?.Invoke(this, new DialogueActorEventArgs
            {
                actorCtrl = ctrl
            });
        }

        public class DialogueActorEventArgs : EventArgs
        {
            public DialogueActorCtrl actorCtrl;
        }
    }
}
