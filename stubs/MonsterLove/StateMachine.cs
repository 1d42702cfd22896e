// Stand-in for MonsterLove.StateMachine.StateMachine<T> (MonsterLove StateMachine): enum states bound by name to the owner's <State>_Enter/_Exit/_Update methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, IConvertible
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly MonoBehaviour _component;
        private readonly Dictionary<T, StateMapping> _mappings = new Dictionary<T, StateMapping>();
        private StateMapping _current;

        private StateMachine(MonoBehaviour component)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(typeof(T).Name + " must be an enum");
            }

            _component = component;
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                StateMapping mapping = new StateMapping(value);
                // Only the _Enter, _Exit and _Update methods are bound here. MonsterLove also
                // binds other suffixes such as _LateUpdate, _FixedUpdate and _Finally. It also
                // runs IEnumerator _Enter and _Exit methods as coroutines, whereas CreateDelegate
                // here throws for them because they do not match Action.
                mapping.EnterCall = Bind(value + "_Enter");
                mapping.ExitCall = Bind(value + "_Exit");
                mapping.UpdateCall = Bind(value + "_Update");
                _mappings[value] = mapping;
            }
        }

        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            StateMachine<T> machine = new StateMachine<T>(component);
            StateMachineRunner runner = component.GetComponent<StateMachineRunner>();
            if (runner == null)
            {
                runner = component.gameObject.AddComponent<StateMachineRunner>();
            }
            runner.Register(machine.Update);
            return machine;
        }

        // The current state; default(T) before the first ChangeState.
        public T State
        {
            get { return _current == null ? default(T) : (T)_current.state; }
        }

        public void ChangeState(T newState)
        {
            StateMapping next = _mappings[newState];
            if (_current != null && _current.ExitCall != null)
            {
                _current.ExitCall();
            }

            _current = next;
            if (_current.EnterCall != null)
            {
                _current.EnterCall();
            }
        }

        private void Update()
        {
            if (_current != null && _current.UpdateCall != null && _component != null && _component.isActiveAndEnabled)
            {
                _current.UpdateCall();
            }
        }

        // Finds a parameterless method of that name on the owner's class or its bases, any visibility.
        private Action Bind(string methodName)
        {
            for (Type type = _component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, Flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return (Action)Delegate.CreateDelegate(typeof(Action), _component, method);
                }
            }
            return null;
        }
    }
}
