/*
 * Compares the owner's X position with another object's on entering the state and sends one of
 * three events: the right event when the owner's X is greater, the same event when equal, and the
 * left event when smaller.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

public class LocationBasedEvent : PlayerStateAction
{
	public FsmGameObject other;

	public FsmEvent ifOntheRight;

	public FsmEvent ifSamePosition;

	public FsmEvent ifOnTheLeft;

	public override void OnEnter()
	{
		FireEvent();
	}

	/// <summary>
	/// For ordinary numbers at most one check holds; for example, owner x 3 and other x 1 sends
	/// only the right event.
	/// </summary>
	private void FireEvent()
	{
		if (Right())
		{
			Fsm.Event(ifOntheRight);
		}
		if (Same())
		{
			Fsm.Event(ifSamePosition);
		}
		if (Left())
		{
			Fsm.Event(ifOnTheLeft);
		}
	}

	private bool Right()
	{
		return base.Owner.transform.position.x > other.Value.transform.position.x;
	}

	private bool Same()
	{
		// This is exact float equality, so x 1.0 against 1.0001 counts as left, not same.
		return base.Owner.transform.position.x == other.Value.transform.position.x;
	}

	private bool Left()
	{
		return base.Owner.transform.position.x < other.Value.transform.position.x;
	}
}
