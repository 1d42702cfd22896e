/*
 * Forces the fighter's actions FSM from its active state into a named target state by triggering
 * the InputListener that sends the connecting transition's event. If any check fails, OnEnter
 * sends failEvent and finishes. If every check passes, the action subscribes to
 * ActionCtrl.ActionStart and stays running until the target's action starts, then sends
 * successEvent and finishes. OnExit removes the subscription.
 */
using System.Linq;

using HutongGames.PlayMaker;

using UnityEngine;

using ZalveLor;


[ActionCategory("ZalveLor")]
public class AIForceTransition : AIPlayerStateAction
{

	public FsmString targetActionName;

	public FsmEvent successEvent, failEvent;

	private ZalveLor.ActionCtrl actionCtrl;
	private string nextActionName;

	public override void Reset()
	{
		targetActionName = null;
	}

	public override void OnEnter()
	{
		if (!this.forceCondition())
		{
			Fsm.Event (failEvent);
			Finish();
		}
	}

	public override void OnExit()
	{
		if (actionCtrl != null)
		{
			actionCtrl.ActionStart -= this.onActionStart;
		}
	}

	/// <summary>
	/// Returns true only after the listener has been triggered. Each failing check logs its reason,
	/// except when the current state has no listener for the transition's event, which returns
	/// false without a log.
	/// </summary>
	private bool forceCondition()
	{
		var fsm = playerCtrl.actionsFsm;
		// SingleOrDefault throws rather than returning null if two states share the looked-up
		// name.
		var currentState = fsm.FsmStates.SingleOrDefault(s => s.Name == fsm.ActiveStateName);
		var targetState = fsm.FsmStates.SingleOrDefault(s => s.Name == this.targetActionName.Value);

		if (currentState == null)
		{
			Debug.LogErrorFormat("[AIForceTransition] - {0} - Current state not available.", playerCtrl.name);
			return false;
		}

		if (targetState == null)
		{
			Debug.LogErrorFormat("[AIForceTransition] - {0} - State {1} does not exist.", playerCtrl.name, this.targetActionName.Value);
			return false;
		}

		// The transition is matched by its target state name, and its event name is then used to
		// find the listener that fires it.
		var transition = currentState.Transitions.SingleOrDefault(t => t.ToState == this.targetActionName.Value);

		if (transition == null)
		{
			Debug.LogErrorFormat("[AIForceTransition] - {0} - There is no transition from {1} to {2}.", playerCtrl.name, currentState.Name, targetActionName.Value);
			return false;
		}

		// The target state must hold exactly one ZalveLor.Action; more than one throws.
		var targetAction = targetState.Actions.OfType<ZalveLor.Action>().SingleOrDefault();

		if (targetAction == null)
		{
			Debug.LogErrorFormat("[AIForceTransition] - {0} - State {1} is not an Action.", playerCtrl.name, targetState.Name);
			return false;
		}

		// Kept for onActionStart, which compares it with the name of each action that starts.
		nextActionName = targetAction.actionName.Value;
		var targetEventName = transition.EventName;
		var listener = currentState.Actions.OfType<InputListener>().FirstOrDefault( l => l.inputEvent.Name == targetEventName);

		if (listener != null)
		{
			actionCtrl = playerCtrl.GetComponentInChildren<ZalveLor.ActionCtrl>();
			// Subscribed before the listener fires, as the action starts at once; OnExit
			// unsubscribes so a stale handler cannot finish a later state.
			actionCtrl.ActionStart += onActionStart;

			listener.conditionVerified();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Starts of any other action are ignored, so the state keeps waiting until an action with the
	/// expected name starts.
	/// </summary>
	private void onActionStart(object sender, ZalveLor.ActionEventArgs e)
	{
		if (e.actionName == nextActionName)
		{
			Fsm.Event (successEvent);
			Finish ();
		}
	}
}
