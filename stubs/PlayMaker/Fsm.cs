// Stand-in for PlayMaker's Fsm (HutongGames.PlayMaker): the state machine a PlayMakerFSM runs.
// Build in code (there is no editor):
//   var fsm = go.AddComponent<PlayMakerFSM>().Fsm;            // or new Fsm() / FsmTemplate.fsm
//   FsmState idle = fsm.AddState("Idle");                     // the first state added is the start state unless StartState is set
//   var wait = idle.AddAction<Timer>(); wait.time = 1f;       // AddAction creates, calls Reset(), returns; set fields after
//   var walk = fsm.AddAction<TargetVelocity>("Walk");         // same, adding (or creating) the named state
//   idle.AddTransition("GO", "Walk");                         // returns the state, for chaining
//   fsm.AddGlobalTransition("HIT", "Hurt");
//   fsm.Variables.GetFsmFloat("speed")                        // shared variables: find or create by name
// Runtime: Start() (from PlayMakerFSM.Start) sets Fsm/Owner/State and calls Awake() on every action once, then enters StartState.
// Entering a state calls OnEnter on its enabled actions in order (stopping if an event switched state meanwhile); when every action
// has finished, FINISHED is sent once. Events are handled at once (nested), with a depth limit against endless loops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        private const int MaxEventDepth = 100;

        private readonly List<DelayedEvent> delayedEvents = new List<DelayedEvent>();
        private int entrySerial;
        private bool finishedSent;
        private bool exiting;
        private int eventDepth;

        /// <summary>Data sent with the next event; the sender sets it before sending.</summary>
        public static FsmEventData EventData;

        /// <summary>Called after each change of the active state (one slot, assigned).</summary>
        public Action<FsmState> StateChanged;

        public string Name { get; set; } = "FSM";
        public MonoBehaviour Owner { get; internal set; }
        public Fsm Host { get; set; }
        public FsmVariables Variables { get; private set; } = new FsmVariables();
        public FsmState[] States { get; private set; } = new FsmState[0];
        public FsmTransition[] GlobalTransitions { get; private set; } = new FsmTransition[0];
        public string StartState { get; set; }
        public FsmState ActiveState { get; private set; }
        public FsmState PreviousActiveState { get; private set; }
        public FsmTransition LastTransition { get; private set; }
        public bool Started { get; private set; }
        public bool Finished { get; private set; }

        public bool HandleFixedUpdate { get; set; }
        public bool HandleOnGUI { get; set; }
        public bool HandleCollisionEnter { get; set; }
        public bool HandleCollisionStay { get; set; }
        public bool HandleCollisionExit { get; set; }
        public bool HandleTriggerEnter { get; set; }
        public bool HandleTriggerStay { get; set; }
        public bool HandleTriggerExit { get; set; }

        public GameObject GameObject
        {
            get { return Owner != null ? Owner.gameObject : null; }
        }

        public bool IsSubFsm
        {
            get { return Host != null; }
        }

        public string ActiveStateName
        {
            get { return ActiveState != null ? ActiveState.Name : ""; }
        }

        // Building

        public FsmState AddState(string name)
        {
            var state = new FsmState(this) { Name = name };
            States = States.Concat(new[] { state }).ToArray();
            if (StartState == null)
                StartState = name;
            return state;
        }

        /// <summary>Adds a new T (Reset() called) to the named state, creating the state if needed.</summary>
        public T AddAction<T>(string stateName) where T : FsmStateAction, new()
        {
            return (GetState(stateName) ?? AddState(stateName)).AddAction<T>();
        }

        public void AddGlobalTransition(string eventName, string toState)
        {
            GlobalTransitions = GlobalTransitions.Concat(new[] { new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState } }).ToArray();
        }

        public FsmState GetState(string name)
        {
            return States.FirstOrDefault(s => s.Name == name);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
                return null;
            if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
                return GameObject;
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        // Running

        /// <summary>Initialises the actions (first time only) and enters the start state if no state is active.</summary>
        internal void Start()
        {
            Init();
            if (ActiveState != null)
                return;
            Finished = false;
            var start = GetState(StartState);
            if (start != null)
                SwitchState(start, null);
        }

        private void Init()
        {
            if (Started)
                return;
            Started = true;
            foreach (var state in States)
                foreach (var action in state.Actions)
                    InitAction(action, state);
        }

        internal void InitAction(FsmStateAction action, FsmState state)
        {
            state.Fsm = this;
            action.Fsm = this;
            action.Owner = GameObject;
            action.State = state;
            action.Awake();
        }

        /// <summary>Exits the active state; the FSM then ignores events until it is restarted.</summary>
        public void Stop()
        {
            if (ActiveState != null)
                ExitState();
            ActiveState = null;
            delayedEvents.Clear();
            Finished = true;
        }

        public void SetState(string stateName)
        {
            var state = GetState(stateName);
            if (state == null)
            {
                Debug.LogError("Fsm " + Name + ": no state named " + stateName);
                return;
            }
            Init();
            SwitchState(state, null);
        }

        public void Event(string eventName)
        {
            if (!string.IsNullOrEmpty(eventName))
                Event(FsmEvent.GetFsmEvent(eventName));
        }

        /// <summary>Follows the active state's transition for the event (else a global one); does nothing if there is none.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || ActiveState == null || exiting)
                return;
            if (eventDepth >= MaxEventDepth)
            {
                Debug.LogError("Fsm " + Name + ": loop count exceeded at state " + ActiveStateName + " on event " + fsmEvent.Name);
                return;
            }
            eventDepth++;
            try
            {
                var serial = entrySerial;
                foreach (var action in ActiveState.Actions)
                {
                    if (action.Active && action.Event(fsmEvent))
                        return;
                    if (serial != entrySerial)
                        return;
                }
                var transition = ActiveState.Transitions.FirstOrDefault(t => t.EventName == fsmEvent.Name)
                    ?? GlobalTransitions.FirstOrDefault(t => t.EventName == fsmEvent.Name);
                if (transition == null)
                    return;
                var target = GetState(transition.ToState);
                if (target == null)
                {
                    Debug.LogError("Fsm " + Name + ": transition " + fsmEvent.Name + " leads to missing state " + transition.ToState);
                    return;
                }
                SwitchState(target, transition);
            }
            finally
            {
                eventDepth--;
            }
        }

        /// <summary>Sends the event after delay seconds of game time (counted in the owner's Update).</summary>
        public DelayedEvent DelayedEvent(FsmEvent fsmEvent, float delay)
        {
            var delayed = new DelayedEvent(this, fsmEvent, delay);
            delayedEvents.Add(delayed);
            return delayed;
        }

        private void SwitchState(FsmState state, FsmTransition transition)
        {
            if (ActiveState != null)
                ExitState();
            PreviousActiveState = ActiveState;
            LastTransition = transition;
            ActiveState = state;
            var serial = ++entrySerial;
            finishedSent = false;
            foreach (var action in state.Actions)
            {
                action.Finished = false;
                action.Active = false;
                action.Entered = false;
            }
            if (StateChanged != null)
                StateChanged(state);
            if (serial != entrySerial)
                return;
            foreach (var action in state.Actions)
            {
                if (!action.Enabled)
                {
                    action.Finished = true;
                    continue;
                }
                action.Entered = true;
                action.Active = true;
                action.OnEnter();
                if (serial != entrySerial)
                    return;
            }
            CheckFinished(serial);
        }

        private void ExitState()
        {
            exiting = true;
            try
            {
                foreach (var action in ActiveState.Actions)
                {
                    if (!action.Entered)
                        continue;
                    action.Entered = false;
                    action.Active = false;
                    action.OnExit();
                }
            }
            finally
            {
                exiting = false;
            }
        }

        private void CheckFinished(int serial)
        {
            if (serial != entrySerial || finishedSent || ActiveState == null)
                return;
            if (ActiveState.Actions.All(a => a.Finished || !a.Enabled))
            {
                finishedSent = true;
                Event(FsmEvent.Finished);
            }
        }

        /// <summary>Calls the callback on each active action of the active state, stopping if the state changes.</summary>
        internal void RunActions(Action<FsmStateAction> callback)
        {
            var state = ActiveState;
            if (state == null)
                return;
            var serial = entrySerial;
            foreach (var action in state.Actions)
            {
                if (!action.Active)
                    continue;
                callback(action);
                if (serial != entrySerial)
                    return;
            }
            CheckFinished(serial);
        }

        internal void Update()
        {
            if (delayedEvents.Count > 0)
            {
                foreach (var delayed in delayedEvents.ToArray())
                    delayed.Tick();
                delayedEvents.RemoveAll(d => d.sent);
            }
            RunActions(a => a.OnUpdate());
        }

        /// <summary>A copy with its own variables and actions (actions re-pointed at the copied variables), for a new owner.</summary>
        internal Fsm Copy(MonoBehaviour owner)
        {
            var map = new Dictionary<NamedVariable, NamedVariable>();
            var copy = new Fsm { Name = Name, Owner = owner, Host = Host, StartState = StartState, GlobalTransitions = GlobalTransitions };
            copy.Variables = Variables.Copy(map);
            foreach (var state in States)
            {
                var s = copy.AddState(state.Name);
                s.Transitions = state.Transitions;
                s.Actions = state.Actions.Select(a => CopyAction(a, map)).ToArray();
            }
            copy.StartState = StartState;
            return copy;
        }

        private static FsmStateAction CopyAction(FsmStateAction action, Dictionary<NamedVariable, NamedVariable> map)
        {
            var copy = (FsmStateAction)Activator.CreateInstance(action.GetType());
            foreach (var f in FsmState.SerializedFields(action))
            {
                var value = f.GetValue(action);
                if (value is NamedVariable[] array)
                {
                    var arrayCopy = (NamedVariable[])Array.CreateInstance(f.FieldType.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy[i] = CopyVariable(array[i], map);
                    value = arrayCopy;
                }
                else if (value is FsmOwnerDefault owner)
                    value = new FsmOwnerDefault { OwnerOption = owner.OwnerOption, GameObject = (FsmGameObject)CopyVariable(owner.GameObject, map) };
                else if (value is NamedVariable variable)
                    value = CopyVariable(variable, map);
                f.SetValue(copy, value);
            }
            copy.Enabled = action.Enabled;
            return copy;
        }

        private static NamedVariable CopyVariable(NamedVariable variable, Dictionary<NamedVariable, NamedVariable> map)
        {
            if (variable == null || FsmVariables.GlobalVariables.Contains(variable))
                return variable;
            NamedVariable copy;
            if (!map.TryGetValue(variable, out copy))
                map[variable] = copy = variable.Copy();
            return copy;
        }
    }
}
