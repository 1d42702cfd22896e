/*
 * On entering, copies the fields of the event data that caused the transition into FSM variables,
 * but only when that data is a HitEventData.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class GetHitEventData : FsmStateAction
{
	[UIHint(UIHint.Variable)]
	public FsmString reactionName;

	[UIHint(UIHint.Variable)]
	public FsmVector3 hitPoint;

	[UIHint(UIHint.Variable)]
	public FsmVector3 knockback;

	[UIHint(UIHint.Variable)]
	public FsmGameObject offender;

	public FsmFloat damage;

	public override void Reset()
	{
		this.reactionName = null;
		this.hitPoint = null;
		this.knockback = null;
		this.offender = null;
		this.damage = null;
	}

	public override void OnEnter()
	{
		HitEventData hitEventData = Fsm.EventData as HitEventData;
		// Any other event data type, or none, leaves all five variables unchanged; the action
		// finishes either way.
		if (hitEventData != null)
		{
			this.reactionName.Value = hitEventData.reactionName;
			this.hitPoint.Value = hitEventData.hitPoint;
			this.knockback.Value = hitEventData.knockback;
			this.offender.Value = hitEventData.offender;
			// damage is cast to float to fit the FsmFloat.
			this.damage.Value = (float)hitEventData.damage;
		}
		this.Finish();
	}
}
