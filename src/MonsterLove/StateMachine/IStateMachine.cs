/*
 * Defines transition modes and the read-only view of a state machine: its owner component, current
 * state mapping and transition flag.
 */
using UnityEngine;

namespace MonsterLove.StateMachine
{
	public enum StateTransition
	{
		Safe,
		Overwrite
	}

	public interface IStateMachine
	{
		MonoBehaviour Component { get; }

		StateMapping CurrentStateMap { get; }

		bool IsInTransition { get; }
	}

}
