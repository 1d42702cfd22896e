/*
 * Three actions mirror the player's actions FSM into the FSM that runs them. Each watches state
 * changes of the actions FSM through its single StateChanged callback slot and turns a matching
 * transition-map entry into an event in its own FSM. SyncFsms first forces the actions FSM into a
 * named state, SyncFsmsByEvent first sends it an event, and SyncTransitions only watches. On exit
 * each clears the callback only if it still holds its own handler, so a handler installed later by
 * another action is left in place.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/AI")]
    public class SyncFsms : PlayerStateAction
    {
        /// <summary>
        /// Either field alone can select an entry: an entry fires when its non-empty destination
        /// matches the new state name or its non-empty event name matches the last transition.
        /// </summary>
        public class TransitionMapEntry
        {
            public string transitionEventName;
            public string destinationStateName;
            public FsmEvent mappedEvent;
        }

        Fsm ActionsFsm
        {
            get { return playerCtrl.actionsFsm.Fsm; }
        }

        public FsmString stateName;
        public FsmBool skipFrame;
        public TransitionMapEntry[] transitionsMap;

        public override void Reset()
        {
            stateName = null;
            skipFrame = false;
            transitionsMap = null;
        }

        public override void OnEnter()
        {
            // With skipFrame set, the forced state change waits for the first update instead of
            // happening on entry.
            if (!skipFrame.Value)
                ChangeState();
        }

        public override void OnUpdate()
        {
            ChangeState();
        }

        public override void OnExit()
        {
            if (ActionsFsm.StateChanged == OnStateChanged)
                ActionsFsm.StateChanged = null;
        }

        void ChangeState()
        {
            ActionsFsm.SetState(stateName.Value);
            // Assigning replaces any callback already installed on the actions FSM, and the hook
            // is set only after SetState returns.
            ActionsFsm.StateChanged = OnStateChanged;

            // Finishing stops further updates, so the state is forced only once.
            Finish();
        }

        void OnStateChanged(FsmState state)
        {
            TriggerEvents(state);
        }

        void TriggerEvents(FsmState state)
        {
            var transitionName = ActionsFsm?.LastTransition?.EventName;
            // The first matching entry wins, so order matters: with entries for destination Jump
            // and event HIT, entering Jump via HIT picks the Jump entry. A null LastTransition
            // leaves transitionName null, so only destination names can match.
            TransitionMapEntry entry = transitionsMap
                .FirstOrDefault(e =>
                {
                    return (!string.IsNullOrEmpty(e.destinationStateName) && e.destinationStateName == state.Name) ||
                    (!string.IsNullOrEmpty(e.transitionEventName) && e.transitionEventName == transitionName);
                });

            if(entry != null)
                Fsm.Event(entry.mappedEvent);
        }
    }
    
    [ActionCategory("ZalveLor/AI")]
    public class SyncFsmsByEvent : PlayerStateAction
    {
        /// <summary>
        /// Empty fields act as wildcards and every non-empty field must match, so an entry with all
        /// fields empty matches any change.
        /// </summary>
        [Serializable]
        public class TransitionMapEntry
        {
            public string sourceStateName;
            public string destinationStateName;
            public string transitionEventName;
            public FsmEvent mappedEvent;
        }
        
        Fsm ActionsFsm
        {
            get { return playerCtrl.actionsFsm.Fsm; }
        }
        
        public FsmString eventName;
        public TransitionMapEntry[] transitionsMap;

        /// <summary>
        /// Set by the callback and consumed in OnUpdate, so mapping runs from this FSM's own update
        /// rather than inside the actions FSM's state change.
        /// </summary>
        bool _watingEvent;
        FsmState _toState;

        public override void Reset()
        {
            eventName = null;
            transitionsMap = null;
        }

        public override void OnEnter()
        {
            _watingEvent = false;
            ChangeState();
        }

        public override void OnExit()
        {
            if (ActionsFsm.StateChanged == OnStateChanged)
                ActionsFsm.StateChanged = null;
        }

        public override void OnUpdate()
        {
            if (_watingEvent)
            {
                SendMappedEvent();
                _watingEvent = false;
            }
        }

        void ChangeState()
        {
            ActionsFsm.Event(eventName.Value);
            ActionsFsm.StateChanged = OnStateChanged;
        }

        void OnStateChanged(FsmState state)
        {
            // Only the latest change before the next update is kept, and earlier ones in the same
            // frame are overwritten.
            _watingEvent = true;
            _toState = state;
        }

        void SendMappedEvent()
        {
            var sourceStateName = ActionsFsm.PreviousActiveState?.Name;
            var destStateName = _toState.Name;
            var transitionName = ActionsFsm.LastTransition?.EventName;
            
            // For example, an entry with only destinationStateName Attack matches any change into
            // Attack, while one that adds sourceStateName Idle matches only changes from Idle.
            TransitionMapEntry entry = transitionsMap
                .FirstOrDefault(e =>
                {
                    var sourceCheck = (string.IsNullOrEmpty(e.sourceStateName) || e.sourceStateName == sourceStateName);
                    var destCheck = (string.IsNullOrEmpty(e.destinationStateName) || e.destinationStateName == destStateName);
                    var transitionCheck = (string.IsNullOrEmpty(e.transitionEventName) || e.transitionEventName == transitionName);

                    return sourceCheck && destCheck && transitionCheck;
                });

            if(entry != null)
                Fsm.Event(entry.mappedEvent);
            
            // Finishes after the first recorded change, whether or not an entry matched.
            Finish();
        }
    }
    
    [ActionCategory("ZalveLor/AI")]
    public class SyncTransitions : PlayerStateAction
    {
        [Serializable]
        public class TransitionMapEntry
        {
            public string sourceStateName;
            public string destinationStateName;
            public string transitionEventName;
            public FsmEvent mappedEvent;
        }
        
        Fsm ActionsFsm
        {
            get { return playerCtrl.actionsFsm.Fsm; }
        }
        
        public TransitionMapEntry[] transitionsMap;

        bool _watingEvent;
        FsmState _toState;

        public override void Reset()
        {
            transitionsMap = null;
        }

        public override void OnEnter()
        {
            _watingEvent = false;
            // The hook stays installed until exit, so every change during the state is mapped, not
            // just the first.
            ActionsFsm.StateChanged = OnStateChanged;
        }

        public override void OnExit()
        {
            if (ActionsFsm.StateChanged == OnStateChanged)
                ActionsFsm.StateChanged = null;
        }

        public override void OnUpdate()
        {
            if (_watingEvent)
            {
                SendMappedEvent();
                _watingEvent = false;
            }
        }
        
        void OnStateChanged(FsmState state)
        {
            _watingEvent = true;
            _toState = state;
        }

        /// <summary>
        /// Uses the same all-fields matching as SyncFsmsByEvent but never finishes, so the action
        /// keeps translating changes.
        /// </summary>
        void SendMappedEvent()
        {
            var sourceStateName = ActionsFsm.PreviousActiveState?.Name;
            var destStateName = _toState.Name;
            var transitionName = ActionsFsm.LastTransition?.EventName;
            
            TransitionMapEntry entry = transitionsMap
                .FirstOrDefault(e =>
                {
                    var sourceCheck = (string.IsNullOrEmpty(e.sourceStateName) || e.sourceStateName == sourceStateName);
                    var destCheck = (string.IsNullOrEmpty(e.destinationStateName) || e.destinationStateName == destStateName);
                    var transitionCheck = (string.IsNullOrEmpty(e.transitionEventName) || e.transitionEventName == transitionName);

                    return sourceCheck && destCheck && transitionCheck;
                });

            if(entry != null)
                Fsm.Event(entry.mappedEvent);
        }
    }
}
