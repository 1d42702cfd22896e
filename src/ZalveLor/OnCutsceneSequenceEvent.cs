/*
 * Sends onEvent when the scene's CutscenesManager reports a cutscene sequence starting or ending,
 * filtered by whether the sequence is a dialogue sequence. OnEnter chooses which of the two
 * manager events to subscribe to from sequenceEvent, and OnExit unsubscribes the same set using
 * the same tests. The start and end handlers apply identical filters.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class OnCutsceneSequenceEvent : FsmStateAction
    {
        public enum CutsceneSequenceType
        {
            Regular,
            Dialogue,
            Any
        }
        public enum CutsceneSequenceEvent
        {
            Started,
            Ended,
            Any
        }

        public CutsceneSequenceType type;
        public CutsceneSequenceEvent sequenceEvent;

        public FsmEvent onEvent;

        private CutscenesManager _cMgr;

        public override void OnEnter()
        {
            _cMgr = Object.FindObjectOfType<CutscenesManager>();

            // Without a manager it logs an error and subscribes to nothing, and the null check in
            // OnExit then skips unsubscribing.
            if (_cMgr==null)
            {
                Debug.LogError("No CutscenesManager object available in this scene.");
                return;
            }

            // Any subscribes to both events, so one state reacts to a sequence starting and to it
            // ending with the same onEvent.
            if (sequenceEvent == CutsceneSequenceEvent.Started || sequenceEvent == CutsceneSequenceEvent.Any)
            {
                _cMgr.CutsceneSequenceStarted += OnCutsceneSequenceStarted;
            }

            if (sequenceEvent == CutsceneSequenceEvent.Ended || sequenceEvent == CutsceneSequenceEvent.Any)
            {
                _cMgr.CutsceneSequenceEnded += OnCutsceneSequenceEnded;
            }
        }

        public override void OnExit()
        {
            if (_cMgr != null)
            {
                if (sequenceEvent == CutsceneSequenceEvent.Started || sequenceEvent == CutsceneSequenceEvent.Any)
                {
                    _cMgr.CutsceneSequenceStarted -= OnCutsceneSequenceStarted;
                }

                if (sequenceEvent == CutsceneSequenceEvent.Ended || sequenceEvent == CutsceneSequenceEvent.Any)
                {
                    _cMgr.CutsceneSequenceEnded -= OnCutsceneSequenceEnded;
                }
            }
        }

        private void OnCutsceneSequenceStarted(object sender, CutsceneSequenceEventArgs e)
        {
            // Dialogue matches sequences with dialogSequence set, Regular matches the rest, and
            // Any matches both. The two tests exclude each other, so each callback sends onEvent
            // at most once.
            if (type == CutsceneSequenceType.Dialogue || type == CutsceneSequenceType.Any)
            {
                if (e.sequence.dialogSequence)
                {
                    Fsm.Event(onEvent);
                }
            }

            if (type == CutsceneSequenceType.Regular || type == CutsceneSequenceType.Any)
            {
                if (!e.sequence.dialogSequence)
                {
                    Fsm.Event(onEvent);
                }
            }
        }

        private void OnCutsceneSequenceEnded(object sender, CutsceneSequenceEventArgs e)
        {
            // Same filter as the start handler; the two differ only in which manager event calls
            // them.
            if (type == CutsceneSequenceType.Dialogue || type == CutsceneSequenceType.Any)
            {
                if (e.sequence.dialogSequence)
                {
                    Fsm.Event(onEvent);
                }
            }

            if (type == CutsceneSequenceType.Regular || type == CutsceneSequenceType.Any)
            {
                if (!e.sequence.dialogSequence)
                {
                    Fsm.Event(onEvent);
                }
            }
        }


    }

}
