// Stand-in for MonsterLove.StateMachine.StateMachineRunner (MonsterLove StateMachine): the driver on the owner's GameObject that calls each machine's <State>_Update every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachineRunner : MonoBehaviour
    {
        private readonly List<Action> _updates = new List<Action>();

        internal void Register(Action update)
        {
            _updates.Add(update);
        }

        private void Update()
        {
            for (int i = 0; i < _updates.Count; i++)
            {
                _updates[i]();
            }
        }
    }
}
