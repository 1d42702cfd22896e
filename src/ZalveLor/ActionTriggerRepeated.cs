/*
 * Pulses a named player hitbox on and off repeatedly while a PlayMaker state is active. OnEnter
 * finds the Trigger child named triggerName, builds the ActionTriggerData, optionally subscribes
 * to hits, and starts the DoCheckTrigger coroutine. After delay, that coroutine alternates enable
 * and disable broadcasts lasting activeDuration and timeBetween seconds. _continue and _runId
 * together end the loop: OnExit clears _continue, and each new entry bumps _runId so a coroutine
 * from an earlier entry stops at its next check.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor
{


    public class ActionTriggerRepeated : PlayerStateAction
    {
        public FsmFloat delay;
        public FsmFloat timeBetween;
        public FsmFloat activeDuration;
        public FsmFloat fromTime;
        public FsmFloat toTime;
        public bool fromTimeAbs;
        public bool toTimeAbs;
        public FsmString triggerName;
        public FsmString reactionName;
        public FsmFloat damage;
        public FsmVector3 knockback;
        public FsmBool blockBreak;
        public FsmEvent hitEvent;
        [CheckForComponent(typeof(PlayerController))]
        public FsmGameObject exclude;
        public FsmBool excludeCharacter;
        public PlayerController.Character character;
        public Conditions.SensePlayerCondition[] conditions;
        public FsmBool silent;

        private bool _triggerEnabled;
        private ActionTriggerData _triggerData;
        private Trigger _trigger;
        private InstantiatePrefab _instantiatePrefab;
        private bool _continue;
        /// <summary>
        /// Counts entries; each DoCheckTrigger copies it at start and keeps looping only while the
        /// copy still matches.
        /// </summary>
        private int _runId;

        public ActionTriggerRepeated()
        {
        }

        public override void Reset()
        {
            fromTime = 0f;
            toTime = 0f;
            fromTimeAbs = true;
            toTimeAbs = true;
            triggerName = null;
            reactionName = null;
            damage = 0f;
            knockback = Vector3.zero;
            blockBreak = false;
            hitEvent = null;
            exclude = null;
        }

        public override void OnEnter()
        {
            _continue = true;
            _runId++;

            _trigger = this.playerCtrl.GetComponentsInChildren<Trigger>().FirstOrDefault(t => t.name == this.triggerName.Value);

            if (_trigger == null)
            {
                Debug.LogErrorFormat("[ActionTrigger] - {0} - Trigger {1} not found.", playerCtrl.name, triggerName.Value);

                this.Finish();
                return;
            }

            _triggerEnabled = false;
            PrepareTriggerData();
            // PlayerHit is subscribed only when a hitEvent is set, and OnExit unsubscribes under
            // the same test.
            if (this.hitEvent != null)
                _trigger.PlayerHit += new Trigger.TriggerEventHandler(OnPlayerHit);

            // Without an animation controller the hitbox is opened at once and the action
            // finishes, yet the coroutine below is still started.
            if (this.animationCtrl == null)
            {
                // Trigger manpulated without direct relation with state animation
                EnableTrigger();
                _triggerEnabled = true;
                this.Finish();
            }
            // OnExit clears this flag with the same trigger.
            playerCtrl.setAboutToHit(true, _trigger);

            this.StartCoroutine(DoCheckTrigger());
        }

        public override void OnExit()
        {
            _continue = false;
            // In OnEnter this flag is set only on the no-animation-controller path; the
            // coroutine's pulses do not change it.
            if (_triggerEnabled)
            {
                DisableTrigger();
            }

            if (this.hitEvent != null)
                _trigger.PlayerHit -= new Trigger.TriggerEventHandler(OnPlayerHit);


            playerCtrl.setAboutToHit(false, _trigger);
        }

        private void PrepareTriggerData()
        {
            // actionTimestamp records Time.time at entry, and exclude becomes the PlayerController
            // on the given object, or null.
            _triggerData = new ActionTriggerData
            {
                triggerName = triggerName.Value,
                reactionName = reactionName.Value,
                damage = damage.Value,
                knockback = knockback.Value,
                specificReactions = new System.Collections.Generic.List<ActionTriggerData.Reaction>(),
                blockBreak = blockBreak.Value,
                exclude = exclude.Value != null ? exclude.Value.GetComponent<PlayerController>() : null,
                excludeCharacter = excludeCharacter.Value,
                character = character,
                actionName = base.State.Name,
                actionTimestamp = Time.time,
                conditions = this.conditions,
                silent = silent.Value
            };
        }

        private void CheckTrigger()
        {
            float time = animationCtrl.time;
            float normalizedTime = animationCtrl.normalizedTime;
            // fromTimeAbs and toTimeAbs choose absolute or normalized animation time for each
            // edge; the hitbox opens inside the window and closes once past toTime.
            bool FromTimeBefore = ((this.fromTimeAbs) ? time : normalizedTime) < this.fromTime.Value;
            bool ToTimeAfter = ((this.toTimeAbs) ? time : normalizedTime) > this.toTime.Value;

            if (!_triggerEnabled && !FromTimeBefore && !ToTimeAfter)
            {
                EnableTrigger();
                _triggerEnabled = true;
            }
            else if (_triggerEnabled && ToTimeAfter)
            {
                DisableTrigger();
                _triggerEnabled = false;
            }
        }

        private void CheckTriggerRepeated()
        {
            float time = animationCtrl.time;
            float normalizedTime = animationCtrl.normalizedTime;
            bool FromTimeBefore = ((this.fromTimeAbs) ? time : normalizedTime) < this.fromTime.Value;
            bool ToTimeAfter = ((this.toTimeAbs) ? time : normalizedTime) > this.toTime.Value;

            if (!_triggerEnabled && !FromTimeBefore && !ToTimeAfter)
            {
                EnableTrigger();
                _triggerEnabled = true;
            }
            else if (_triggerEnabled && ToTimeAfter)
            {
                DisableTrigger();
                _triggerEnabled = false;
            }
        }

        private IEnumerator DoCheckTrigger()
        {
            int runId = _runId;
            // Example: delay 0.5, activeDuration 0.2 and timeBetween 0.3 give enable broadcasts at
            // about 0.5, 1.0 and 1.5 s, each followed by a disable 0.2 s later.
            yield return new WaitForSeconds(delay.Value);
            // The exit and run checks happen only at the top of each cycle, so a cycle already in
            // progress still sends its disable before the loop ends.
            while (_continue && runId == _runId)
            {
                EnableTrigger();
                yield return new WaitForSeconds(activeDuration.Value);
                DisableTrigger();
                yield return new WaitForSeconds(timeBetween.Value);
            }
            
        }

        private void EnableTrigger()
        {
            // Broadcast across the player's hierarchy; DontRequireReceiver suppresses errors when
            // no component handles the message.
            playerCtrl.BroadcastMessage("OnActionTriggerEnable", _triggerData, SendMessageOptions.DontRequireReceiver);
        }

        private void DisableTrigger()
        {
            playerCtrl.BroadcastMessage("OnActionTriggerDisable", _triggerData, SendMessageOptions.DontRequireReceiver);
        }

        private void OnPlayerHit(Trigger trigger)
        {
            // Hits on Environment characters never raise hitEvent.
            if (this.hitEvent != null && trigger.lastHitPlayer.character != PlayerController.Character.Environment)
            {
                Fsm.Event(this.hitEvent);
            }
        }
    }
}
