/*
 * Sends onDialogueEvent when the scene's DialogueManager raises its actor-started event, its
 * actor-finished event or either, as chosen by type. Handlers are attached in OnEnter and detached
 * in OnExit using the same type tests.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class OnDialogueEvent : FsmStateAction
    {
        public enum EventType
        {
            DialogueStarted,
            DialogueEnded,
            Any
        }

        public EventType type;
        public FsmEvent onDialogueEvent;

        private DialogueManager _dialogueMgr;
        public override void OnEnter()
        {
            _dialogueMgr = Object.FindObjectOfType<DialogueManager>();

            // A missing manager is skipped without logging, so the state simply never receives the
            // event.
            if (_dialogueMgr)
            {
                if (type == EventType.DialogueStarted || type == EventType.Any) { _dialogueMgr.DialogueActorStarted += OnDialogueStarted; }
                if (type == EventType.DialogueEnded || type == EventType.Any) { _dialogueMgr.DialogueActorFinished += OnDialogueFinished; }
            }
        }

        public override void OnExit()
        {
            if (_dialogueMgr)
            {
                if (type == EventType.DialogueStarted || type == EventType.Any) { _dialogueMgr.DialogueActorStarted -= OnDialogueStarted; }
                if (type == EventType.DialogueEnded || type == EventType.Any) { _dialogueMgr.DialogueActorFinished -= OnDialogueFinished; }
            }
        }

        /// <summary>
        /// Neither handler reads the event arguments; every actor start or finish counts.
        /// </summary>
        private void OnDialogueStarted(object sender, DialogueManager.DialogueActorEventArgs e)
        {
            Fsm.Event(onDialogueEvent);
        }

        /// <summary>
        /// Both handlers send the same event, so with type Any the FSM cannot tell a start from a
        /// finish.
        /// </summary>
        private void OnDialogueFinished(object sender, DialogueManager.DialogueActorEventArgs e)
        {
            Fsm.Event(onDialogueEvent);
        }

    }
}
