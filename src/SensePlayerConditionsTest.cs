/*
 * Resolves the two owner targets to PlayerController components once on entry, tests them as a
 * (current, other) pair against every condition, sends the success or fail event, and finishes in
 * the same frame.
 */
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

public class SensePlayerConditionsTest : FsmStateAction
{
	public SensePlayerCondition[] conditions;

	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault current;

	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault other;

	public FsmEvent succesEvent;
	public FsmEvent failEvent;

	private GameObject _currentTarget;
	private GameObject _otherTarget;

	private PlayerController _currentPlayer;
	private PlayerController _otherPlayer;

	public override void OnEnter()
	{
		_currentTarget = Fsm.GetOwnerDefaultTarget(current);
		_otherTarget = Fsm.GetOwnerDefaultTarget(other);

		// A missing target, or one without a PlayerController, yields null, and that null is
		// passed on to each condition's Check.
		_currentPlayer = _currentTarget == null ? null : _currentTarget.GetComponent<PlayerController>();
		_otherPlayer = _otherTarget == null ? null : _otherTarget.GetComponent<PlayerController>();

		if (AreConditionsVerified())
		{
			if (succesEvent != null) Fsm.Event(succesEvent);
		}
		else
		{
			if (failEvent != null) Fsm.Event(failEvent);
		}

		Finish();
	}

	private bool AreConditionsVerified()
	{
		// An empty array makes All return true, so success is sent. Evaluation stops at the first
		// condition that fails.
		return conditions.All(
			c => c.Check(_currentPlayer, _otherPlayer)
			);
	}
}
