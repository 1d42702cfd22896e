/*
 * Sends onCutscene when the scene's CutscenesManager reports a cutscene starting or ending that
 * passes the configured filters. OnEnter subscribes to the start event, the end event or both,
 * depending on eventType, and OnExit removes the same handlers, so callbacks arrive only while the
 * state is active. Each handler first rejects Mixed cutscenes and then splits dialogue cutscenes
 * from regular ones. Start events also test whether a sequence manages the cutscene.
 */
using HutongGames.PlayMaker;

using UnityEngine;

namespace ZalveLor
{
    public class OnCutsceneEvent : FsmStateAction
    {
        public enum EventCutsceneType
        {
            Regular,
            Dialogue,
            Any
        }
        public enum CutsceneAttribute
        {
            Regular,
            ManagedBySequence,
            Any
        }
        public enum EventType
        {
            CutsceneStarted,
            CutsceneEnded,
            Any
        }

        /// <summary>
        /// These are plain enum fields, not FSM variables. OnExit repeats the eventType tests from
        /// OnEnter, so it removes exactly the handlers that were added.
        /// </summary>
        public EventCutsceneType cutsceneType;
        public CutsceneAttribute cutsceneAttribute;
        public EventType eventType;

        public FsmEvent onCutscene;

        private CutscenesManager _cutMgr;
        public override void OnEnter()
        {
            _cutMgr = Object.FindObjectOfType<CutscenesManager>();

            // Without a manager nothing is subscribed and no error is logged, so onCutscene never
            // fires.
            if (_cutMgr != null)
            {
                if (eventType == EventType.CutsceneStarted || eventType == EventType.Any) { _cutMgr.CutsceneStarted += OnCutsceneStarted; }
                if (eventType == EventType.CutsceneEnded || eventType == EventType.Any) { _cutMgr.CutsceneEnded += OnCutsceneEnded; }
            }
        }

        public override void OnExit()
        {
            if (_cutMgr!=null)
            {
                if (eventType == EventType.CutsceneStarted || eventType == EventType.Any) { _cutMgr.CutsceneStarted -= OnCutsceneStarted; }
                if (eventType == EventType.CutsceneEnded || eventType == EventType.Any) { _cutMgr.CutsceneEnded -= OnCutsceneEnded; }
            }
        }

        private void OnCutsceneStarted(object sender, CutsceneChangedEventArgs e)
        {
            // Mixed cutscenes never trigger the event, whatever the filters say.
            if (e.cutscene.type == CutsceneType.Mixed) { return; }

            // The dialogue branch accepts only cutscenes managed by a sequence, and the regular
            // branch accepts only ones that are not. So cutsceneAttribute Regular never fires for
            // a dialogue cutscene, and ManagedBySequence never fires for a regular one. With
            // cutsceneType Any and attribute Any, a dialogue cutscene in a sequence fires, and so
            // does a regular cutscene outside one, but a dialogue cutscene outside a sequence does
            // not.
            if (cutsceneType == EventCutsceneType.Dialogue || cutsceneType == EventCutsceneType.Any)
            {
                if (e.cutscene.isDialogueCutscene)
                {
                    if (cutsceneAttribute == CutsceneAttribute.ManagedBySequence || cutsceneAttribute == CutsceneAttribute.Any)
                    {
                        if (e.cutscene.ManagedBySequence)
                        {
                            Fsm.Event(onCutscene);
                        }
                    }
                }

            }



            // The two branches test opposite values of isDialogueCutscene, so each callback sends
            // onCutscene at most once.
            if (cutsceneType == EventCutsceneType.Regular || cutsceneType == EventCutsceneType.Any)
            {
                if (!e.cutscene.isDialogueCutscene)
                {
                    if (cutsceneAttribute == CutsceneAttribute.Regular || cutsceneAttribute == CutsceneAttribute.Any)
                    {
                        if (!e.cutscene.ManagedBySequence)
                        {
                            Fsm.Event(onCutscene);
                        }
                    }
                }
            }
        }

        private void OnCutsceneEnded(object sender, CutsceneChangedEventArgs e)
        {
            // The end handler ignores cutsceneAttribute; only the Mixed check and the
            // dialogue/regular split apply.
            if (e.cutscene.type == CutsceneType.Mixed) { return; }

            if (cutsceneType == EventCutsceneType.Dialogue || cutsceneType == EventCutsceneType.Any)
            {
                if (e.cutscene.isDialogueCutscene)
                {
                    Fsm.Event(onCutscene);
                }
            }

            if (cutsceneType == EventCutsceneType.Regular || cutsceneType == EventCutsceneType.Any)
            {
                if (!e.cutscene.isDialogueCutscene)
                {
                    Fsm.Event(onCutscene);
                }
            }
        }

    }

}
