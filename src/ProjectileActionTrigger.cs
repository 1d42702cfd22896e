/*
 * Arms a projectile's ProjectileTrigger with hit data from the inspector fields, either at once or
 * after the player's animation passes a delay. OnEnter finds the trigger, copies the player and
 * velocity onto it and builds the ActionTriggerData; OnUpdate waits on the animation clock, and
 * EnableTrigger broadcasts the data and finishes the action.
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class ProjectileActionTrigger : PlayerStateAction
{
    public override void Reset()
    {
        this.projectile = null;
        this.velocity = null;
        this.delay = 0f;
        this.delayAbs = true;
        this.reactionName = null;
        this.damage = 0f;
        this.knockback = Vector3.zero;
        this.blockBreak = false;
        this.exclude = null;
    }

    public override void OnEnter()
    {
        this.trigger = this.projectile.Value.GetComponent<ZalveLor.ProjectileTrigger>();
        if (this.trigger == null)
        {
            string message = string.Format("Projectile trigger not found for player {0}.", this.playerCtrl.name);
            Debug.LogError(message);
            base.Finish();
        }
        else
        {
            this.trigger.playerCtrl = this.playerCtrl;
            this.trigger.velocity = this.velocity.Value;
            this.prepareTriggerData();
            // With zero delay the trigger is enabled and the action finished right here, so
            // OnUpdate's threshold check is not reached.
            if (this.delay.Value == 0f)
            {
                this.EnableTrigger();
            }
        }
    }

    public override void OnUpdate()
    {
        // With delayAbs the delay is compared in the animation's own time units; otherwise it is a
        // fraction of the end time, e.g. delay 0.25 with endTime 2 gives a threshold of 0.5.
        float threshold = (!this.delayAbs) ? (this.delay.Value * this.animationCtrl.endTime) : this.delay.Value;
        if (this.animationCtrl.time > threshold)
        {
            this.EnableTrigger();
        }
    }

    private void EnableTrigger()
    {
        this.trigger.BroadcastMessage("OnActionTriggerEnable", this.triggerData, SendMessageOptions.DontRequireReceiver);
        base.Finish();
    }

    private void prepareTriggerData()
    {
        // The state name and Time.time mark which action produced the hit; an unset exclude object
        // gives a null exclude instead of a GetComponent call.
        this.triggerData = new ActionTriggerData
        {
            triggerName = this.trigger.name,
            reactionName = this.reactionName.Value,
            damage = this.damage.Value,
            knockback = this.knockback.Value,
            specificReactions = new List<ActionTriggerData.Reaction>(),
            blockBreak = this.blockBreak.Value,
            exclude = ((!(this.exclude.Value != null)) ? null : this.exclude.Value.GetComponent<PlayerController>()),
            actionName = base.State.Name,
            actionTimestamp = Time.time
        };
    }

    public FsmGameObject projectile;

    public FsmVector3 velocity;

    public FsmFloat delay;

    public bool delayAbs;

    public FsmString reactionName;

    public FsmFloat damage;

    public FsmVector3 knockback;

    public FsmBool blockBreak;

    [CheckForComponent(typeof(PlayerController))]
    public FsmGameObject exclude;

    private ActionTriggerData triggerData;

    private ZalveLor.ProjectileTrigger trigger;
}
