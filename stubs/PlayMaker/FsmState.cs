// Stand-in for PlayMaker's FsmState, FsmTransition and FsmEvent (HutongGames.PlayMaker): a named state with its actions and outgoing transitions.
// Build in code: state.AddAction<T>() creates the action, calls Reset() (as the editor does) and returns it for the caller to set fields;
// state.AddTransition(eventName, toState) adds a transition and returns the state for chaining.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsSystemEvent { get; private set; }

        public bool IsApplicationEvent
        {
            get { return Name != null && Name.StartsWith("APPLICATION ", StringComparison.Ordinal); }
        }

        public static FsmEvent Finished { get; } = new FsmEvent("FINISHED") { IsSystemEvent = true };

        /// <summary>The shared event with this name, created on first use.</summary>
        public static FsmEvent GetFsmEvent(string name)
        {
            if (name == Finished.Name)
                return Finished;
            FsmEvent e;
            if (!events.TryGetValue(name, out e))
                events[name] = e = new FsmEvent(name);
            return e;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }
        public string ToState { get; set; }

        public string EventName
        {
            get { return FsmEvent != null ? FsmEvent.Name : ""; }
        }
    }

    public class FsmState
    {
        public FsmState(Fsm fsm)
        {
            Fsm = fsm;
        }

        public Fsm Fsm { get; internal set; }
        public string Name { get; set; }
        public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];
        public FsmTransition[] Transitions { get; set; } = new FsmTransition[0];

        public T AddAction<T>() where T : FsmStateAction, new()
        {
            var action = new T();
            action.Reset();
            FillUnsetFields(action);
            Actions = Actions.Concat(new FsmStateAction[] { action }).ToArray();
            if (Fsm != null && Fsm.Started)
                Fsm.InitAction(action, this);
            return action;
        }

        public FsmState AddTransition(string eventName, string toState)
        {
            Transitions = Transitions.Concat(new[] { new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState } }).ToArray();
            return this;
        }

        // Unity's serializer never leaves a saved field null: unset variable fields of a saved action come back as default
        // instances (an FsmOwnerDefault meaning "the owner", an FsmBool that is false...) and arrays as empty arrays.
        private static void FillUnsetFields(FsmStateAction action)
        {
            foreach (var f in SerializedFields(action))
            {
                if (f.GetValue(action) != null)
                    continue;
                var t = f.FieldType;
                if (t.IsArray && (typeof(NamedVariable).IsAssignableFrom(t.GetElementType()) || t.GetElementType() == typeof(FsmEvent)
                    || typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()) || t.GetElementType().IsEnum))
                    f.SetValue(action, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsAbstract && (typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmOwnerDefault) || t == typeof(FsmVar) || t == typeof(FsmAnimationCurve)))
                    f.SetValue(action, Activator.CreateInstance(t));
            }
        }

        /// <summary>The fields Unity would save for the action: public or [SerializeField], declared below FsmStateAction.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(FsmStateAction action)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = action.GetType(); t != typeof(FsmStateAction); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }
    }
}
