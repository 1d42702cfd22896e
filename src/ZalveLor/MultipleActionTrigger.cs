/*
 * Enables a set of named child Triggers for a window of the current animation by broadcasting
 * action-trigger data to the player's hierarchy. It optionally sends hitEvent when one of them
 * hits a non-environment player. OnEnter selects the triggers, builds one data record per trigger
 * and subscribes to hits. OnUpdate opens and closes the window, and OnExit closes it if still open
 * and unsubscribes. Without an animation controller, the triggers are enabled at once and the
 * action finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor")]
    public class MultipleActionTrigger : PlayerStateAction
    {
        public FsmFloat fromTime;
        public FsmFloat toTime;
        public bool     fromTimeAbs;
        public bool     toTimeAbs;
        [ArrayEditor(VariableType.String)]
        public FsmArray triggersNames;
        public FsmString reactionName;
        public FsmFloat damage;
        public FsmVector3 knockback;
        public FsmBool blockBreak;

        public FsmEvent hitEvent;

        [CheckForComponent(typeof(PlayerController))]
        public FsmGameObject exclude;

        // Private variables
        private bool triggersEnabled;
        private List<Trigger> triggers;
        private List<ActionTriggerData> triggersData;

        public override void Reset()
        {
            fromTime = 0;
            toTime = 0;
            fromTimeAbs = true;
            toTimeAbs = true;
            triggersNames = null;
            reactionName = null;
            damage = 0;
            knockback = Vector3.zero;
            blockBreak = false;
            hitEvent = null;
            exclude = null;
        }

        public override void OnEnter()
        {
            var names = triggersNames.stringValues.Where(n => n != null);
            var allTriggers = playerCtrl.GetComponentsInChildren<Trigger>();
            // Joins child triggers to the listed names, keeping only triggers whose name is
            // listed. A name listed twice yields that trigger twice, with two data records and two
            // hit subscriptions.
            triggers = allTriggers.Join(
                names,
                t => t.name, n => n, (t, n) => t ).ToList();

            triggersEnabled = false;
            prepareTriggersData();

            if (hitEvent != null)
            {
                foreach (var t in triggers)
                {
                    t.PlayerHit += onPlayerHit;
                }
            }

            if (animationCtrl == null)
            {
                enableTrigger();
                triggersEnabled = true;
                Finish();
            }
        }

        public override void OnExit()
        {
            // Sends disable only while the window is still open, so a window already closed in
            // OnUpdate is not disabled again.
            if (triggersEnabled) { disableTrigger(); }

            if (hitEvent != null)
            {
                foreach (var t in triggers)
                {
                    t.PlayerHit -= onPlayerHit;
                }
            }
        }

        public override void OnUpdate()
        {
            checkTrigger();
        }

        private void prepareTriggersData()
        {
            // Values are copied once, on entry, so changes to the FSM variables after entry do not
            // reach the records; actionTimestamp is the entry time.
            triggersData = triggers.Select(t => new ActionTriggerData
            {
                triggerName = t.name,
                reactionName = reactionName.Value,
                damage = damage.Value,
                knockback = knockback.Value,
                specificReactions = new List<ActionTriggerData.Reaction>(),
                blockBreak = blockBreak.Value,
                exclude = exclude.Value != null ? exclude.Value.GetComponent<PlayerController>() : null,
                actionName = State.Name,
                actionTimestamp = Time.time
            }).ToList();
        }

        private void checkTrigger()
        {
            float time = animationCtrl.time;
            float normalizedTime = animationCtrl.normalizedTime;
            // fromTimeAbs and toTimeAbs choose seconds or normalized time for each bound. With
            // both absolute, fromTime 0.2 and toTime 0.5, time 0.3 enables the triggers and 0.6
            // disables them.
            bool beforeFromTime = (fromTimeAbs ? time : normalizedTime) < fromTime.Value;
            bool afterToTime    = (toTimeAbs   ? time : normalizedTime) > toTime.Value;

            // After the window closes past toTime, neither branch reopens it unless the time falls
            // back inside the window.
            if (!triggersEnabled && !beforeFromTime && !afterToTime)
            {
                enableTrigger();
                triggersEnabled = true;
            }
            else if (triggersEnabled && afterToTime)
            {
                disableTrigger();
                triggersEnabled = false;
            }
        }

        private void enableTrigger()
        {
            foreach (var data in triggersData)
            {
                // DontRequireReceiver lets objects in the hierarchy without a handler ignore the
                // message instead of raising an error.
                playerCtrl.BroadcastMessage("OnActionTriggerEnable", data, SendMessageOptions.DontRequireReceiver);
            }
        }

        private void disableTrigger()
        {
            foreach (var data in triggersData)
            {
                playerCtrl.BroadcastMessage("OnActionTriggerDisable", data, SendMessageOptions.DontRequireReceiver);
            }
        }

        private void onPlayerHit(Trigger trigger)
        {
            if (hitEvent != null && trigger.lastHitPlayer.character != PlayerController.Character.Environment)
            {
                Fsm.Event(hitEvent);
            }
        }
    }
} // namespace ZalveLor
