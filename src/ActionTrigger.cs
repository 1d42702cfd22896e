/*
 * Opens and closes a named hitbox on the player for the span of a PlayMaker state and reacts when
 * it hits someone. On entry it finds the ZalveLor.Trigger child named triggerName, packs the
 * inspector values into an ActionTriggerData, and subscribes OnPlayerHit to the trigger's
 * PlayerHit event. The hitbox is opened and closed by broadcasting OnActionTriggerEnable and
 * OnActionTriggerDisable with that data across the player hierarchy. One of four modes drives
 * this: always open while in the state, Spine HIT_START/HIT_END events, a time window checked
 * every update, or opened once when there is no animation controller. OnExit undoes the
 * subscriptions and broadcasts that the chosen mode made.
 */
using UnityEngine;
using System.Linq;


using HutongGames.PlayMaker;
using Conditions = ZalveLor.Conditions;



[ActionCategory("ZalveLor")]
public class ActionTrigger : PlayerStateAction
{
    public FsmFloat fromTime;
    public FsmFloat toTime;
    public FsmBool useStateTime;
    public FsmFloat fromStateTime;
    public FsmFloat toStateTime;
    public bool fromTimeAbs;
    public bool toTimeAbs;
    public FsmString triggerName;
    public FsmString reactionName;
    public FsmFloat damage;
    public FsmVector3 knockback;
    public FsmBool knockbackFollowsFacing;
    public FsmBool blockBreak;
    public FsmEvent hitEvent;
    public FsmBool sendEventIfCharacter;
    public PlayerController.Character eventCharacter;
    [CheckForComponent(typeof(PlayerController))]
    public FsmGameObject exclude;
    public FsmBool excludeCharacter;
    public PlayerController.Character character;
    public Conditions.SensePlayerCondition[] conditions;
    public FsmBool silent;
    public FsmBool playSoundOnHit;
    public AudioClip soundOnHit;
    public FsmBool slowMotionOnHit;
    public ZalveLor.SlowMotionProfile slowMotionProfile;
    public SlowMotionData slowMotionData;
    public FsmBool spawnPrefabOnHit;
    public FsmGameObject prefab;
    public FsmOwnerDefault spawnTarget;
    public FsmBool parent;
    public FsmBool keepFacing;
    public FsmBool flipRotation;
    public FsmVector3 position;
    public FsmVector3 scale;
    public FsmFloat delay;
    public FsmBool destroyOnExit;
    public FsmBool overrideSpawnPoolName;
    public FsmString spawnPoolName;
    [UIHint(UIHint.Variable)]
    public FsmGameObject instantiated;
    public FsmBool useAnimationEvents;
    public FsmBool alwaysActiveInState;
    public FsmBool addCoinRewardToHitPlayers;
    public FsmInt coinsReward;
    /// <summary>
    /// Tracks whether an enable broadcast is outstanding; the time window, HIT_END and OnExit use
    /// it to send a disable only after an enable.
    /// </summary>
    private bool _triggerEnabled;
    private ActionTriggerData _triggerData;
    private ZalveLor.Trigger _trigger;
    private InstantiatePrefab _instantiatePrefab;


    private const string HitStartEventName = "HIT_START";
    private const string HitEndEventName = "HIT_END";


    /// <summary>
    /// Set in OnEnter and read only when useStateTime is on, as the origin of the
    /// fromStateTime/toStateTime window.
    /// </summary>
    private float _startTime;    // Records start time
    /// <summary>
    /// Limits the hit sound to the first qualifying hit in each entry of the state; cleared again
    /// in OnEnter.
    /// </summary>
    private bool _soundPlayedOnce;



    public ActionTrigger()
    {
    }

    /// <summary>
    /// Restores editor defaults: an empty 0..0 window on absolute time, no damage or knockback, no
    /// hit event, and block breaking on.
    /// </summary>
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
        blockBreak = true;
        hitEvent = null;
        exclude = null;
        _startTime = 0f;
        _soundPlayedOnce = false;
    }

    public override void OnEnter()
    {
        _soundPlayedOnce = false;
        // Captured before any early return so the state-time window in CheckTrigger always
        // measures from this entry.
        _startTime = Utilities.GetCurrentGameTime();

        // Setup
        if (alwaysActiveInState.Value)
        {
            // Trigger is always enabled in this state, activate at beggining
            PrepareTriggerData();
            // The first child trigger whose GameObject name equals triggerName is used; no match
            // logs an error and finishes the action without opening anything.
            _trigger = this.playerCtrl.GetComponentsInChildren<ZalveLor.Trigger>().FirstOrDefault(t => t.name == this.triggerName.Value);

            if (_trigger == null)
            {
                Debug.LogErrorFormat("[ActionTrigger] - {0} - Trigger {1} not found.", playerCtrl.name, triggerName.Value);

                this.Finish();
                return;
            }
            // In this mode the hitbox opens immediately and stays open until OnExit, and
            // setAboutToHit is never called.
            _trigger.PlayerHit += new ZalveLor.Trigger.TriggerEventHandler(OnPlayerHit);
            EnableTrigger();
            _triggerEnabled = true;
            return;
        }

        // Same lookup as the always-active path; here the data is prepared only after the lookup
        // succeeds.
        _trigger = this.playerCtrl.GetComponentsInChildren<ZalveLor.Trigger>().FirstOrDefault(t => t.name == this.triggerName.Value);

        if (_trigger == null)
        {
            Debug.LogErrorFormat("[ActionTrigger] - {0} - Trigger {1} not found.", playerCtrl.name, triggerName.Value);

            this.Finish();
            return;
        }

        // Subscribe once the hitbox is found. OnExit unsubscribes under the same flag.
        if(this.useAnimationEvents.Value)
        {
            // The handler is attached to the animation controller's track entry current at state
            // entry, so only events from that entry open or close the hitbox.
            this.playerCtrl.AnimationCtrl.trackEntry.Event += new Spine.AnimationState.TrackEntryEventDelegate(OnTrackEvent);
        }

        _triggerEnabled = false;
        PrepareTriggerData();

        _trigger.PlayerHit += new ZalveLor.Trigger.TriggerEventHandler(OnPlayerHit);

        // With no animation controller there is no clock for CheckTrigger, so the hitbox opens at
        // once and the action finishes; setAboutToHit below still runs on this path.
        if (this.animationCtrl == null)
        {
            // Trigger manpulated without direct relation with state animation
            EnableTrigger();
            _triggerEnabled = true;
            this.Finish();
        }

        // Flags the player as about to hit with this trigger for the rest of the state; OnExit
        // clears the flag with the same trigger.
        playerCtrl.setAboutToHit(true, _trigger);
    }

    public override void OnExit()
    {
        // A hitbox that was not found on entry was never opened or subscribed.
        if (_trigger == null) return;
        if (this.alwaysActiveInState.Value)
        {
            // Trigger is always enabled in this state, deactivate at end of state
            DisableTrigger();
            _trigger.PlayerHit -= new ZalveLor.Trigger.TriggerEventHandler(OnPlayerHit);
            _triggerEnabled = false;
            return;
        }

        if (this.useAnimationEvents.Value)
        {
            this.playerCtrl.AnimationCtrl.trackEntry.Event -= new Spine.AnimationState.TrackEntryEventDelegate(OnTrackEvent);
        }

        // The disable is broadcast only if an enable is outstanding, so leaving the state before
        // the window opened sends nothing.
        if (_triggerEnabled)
        {
            DisableTrigger();
        }

        _trigger.PlayerHit -= new ZalveLor.Trigger.TriggerEventHandler(OnPlayerHit);

        playerCtrl.setAboutToHit(false, _trigger);
    }

    public override void OnUpdate()
    {
        // If animation events are used, use them instead of normalized time
        if (this.useAnimationEvents.Value || this.alwaysActiveInState.Value)
            return;

        CheckTrigger();
    }

    private void OnTrackEvent(Spine.TrackEntry trackentry, Spine.Event e)
    {
        // HIT_START broadcasts an enable every time it arrives, while HIT_END disables only after
        // an enable, so an end event with no prior start is ignored.
        if (e.String == HitStartEventName)
        {
            this.EnableTrigger();
            _triggerEnabled = true;
        }
        else if (e.String == HitEndEventName && _triggerEnabled)
        {
            this.DisableTrigger();
            _triggerEnabled = false;
        }
    }

    private void PrepareTriggerData()
    {
        // knockback.Value returns a Vector3 copy, so the adjusted x must be written back for the
        // new direction to be used. Example: x = -4 becomes 4 when facing right and stays -4 when
        // facing left. Writing it back also changes the FsmVector3 variable itself.
        Vector3 knockbackValue = knockback.Value;

        if (this.knockbackFollowsFacing.Value)
        {
            // Stupid FSM passes by value...
            knockbackValue.x = this.playerCtrl.facingRight ? Mathf.Abs(knockbackValue.x) : -Mathf.Abs(knockbackValue.x);
            knockback.Value = knockbackValue;
        }

        // Built once per entry; actionName is the current state's name, actionTimestamp is
        // Time.time at entry, and exclude resolves to the PlayerController on the given object or
        // null.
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
        // Both clocks are read on every call; fromTimeAbs and toTimeAbs pick absolute or
        // normalized animation time independently for each edge of the window.
        float time = animationCtrl.time;
        float normalizedTime = animationCtrl.normalizedTime;
        bool FromTimeBefore, ToTimeAfter;

        // With useStateTime the window is measured from _startTime instead. Example: fromStateTime
        // 0.1 and toStateTime 0.4 keep the hitbox open from about 0.1 s to 0.4 s after entry.
        if (this.useStateTime.Value)
        {
            float elapsedTime = Utilities.GetElapsedTimeSince(_startTime);
            FromTimeBefore = elapsedTime < this.fromStateTime.Value;
            ToTimeAfter = elapsedTime > this.toStateTime.Value;
        }
        else
        {
            FromTimeBefore = ((this.fromTimeAbs) ? time : normalizedTime) < this.fromTime.Value;
            ToTimeAfter = ((this.toTimeAbs) ? time : normalizedTime) > this.toTime.Value;
        }

        // The hitbox opens at the first update whose clock lies inside [from, to] and closes at
        // the first update past to. Example: normalized 0.2 to 0.5 opens at the first reading of
        // 0.2 or more and closes at the first reading above 0.5. An update that jumps from below
        // from to above to never opens it.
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

    private void EnableTrigger()
    {
        // BroadcastMessage calls OnActionTriggerEnable on every component in the player's
        // hierarchy that defines it; DontRequireReceiver means no error is raised when none does.
        playerCtrl.BroadcastMessage("OnActionTriggerEnable", _triggerData, SendMessageOptions.DontRequireReceiver);
    }

    private void DisableTrigger()
    {
        playerCtrl.BroadcastMessage("OnActionTriggerDisable", _triggerData, SendMessageOptions.DontRequireReceiver);
    }

    private void OnPlayerHit(ZalveLor.Trigger trigger)
    {
        // Hits on Environment characters get none of the reactions below.
        if (trigger.lastHitPlayer.character != PlayerController.Character.Environment)
        {
            // The reward goes to the ComboSequenceTargetCtrl under the hit player and is added on
            // every qualifying hit, not once per state.
            if(addCoinRewardToHitPlayers.Value)
            {
                ZalveLor.ComboSequenceTargetCtrl comboSequenceTargetCtrl = trigger.lastHitPlayer.GetComponentInChildren<ZalveLor.ComboSequenceTargetCtrl>();
                if(comboSequenceTargetCtrl != null)
                    comboSequenceTargetCtrl.IncreaseCurrentCoinReward(this.coinsReward.Value);
            }


            if (this.slowMotionOnHit.Value)
            {
                SlowMotionManager.Instance.Enable(this.slowMotionData, this.slowMotionProfile);
            }

            if (this.spawnPrefabOnHit.Value)
            {
                // A fresh InstantiatePrefab action is wired to this FSM, state and owner, given
                // this action's spawn settings and run through its OnEnter, so each hit spawns its
                // own instance.
                var _instantiatePrefab = new InstantiatePrefab();
                _instantiatePrefab.Fsm = Fsm;
                _instantiatePrefab.State = State;
                _instantiatePrefab.Owner = Owner;

                _instantiatePrefab.prefab = this.prefab;
                _instantiatePrefab.spawnTarget = this.spawnTarget;
                _instantiatePrefab.parent = this.parent;
                _instantiatePrefab.keepFacing = this.keepFacing;
                _instantiatePrefab.flipRotation = this.flipRotation;
                _instantiatePrefab.position = this.position;
                _instantiatePrefab.scale = this.scale;
                _instantiatePrefab.delay = this.delay;
                _instantiatePrefab.destroyOnExit = this.destroyOnExit;
                _instantiatePrefab.overrideSpawnPoolName = this.overrideSpawnPoolName;
                _instantiatePrefab.spawnPoolName = this.spawnPoolName;
                _instantiatePrefab.instantiated = this.instantiated;

                _instantiatePrefab.OnEnter();
            }

            if (this.playSoundOnHit.Value && !this._soundPlayedOnce)
            {
                ZalveLor.AudioManager.Instance.Play(this.soundOnHit, spawnPosition: playerCtrl.transform.position);
                this._soundPlayedOnce = true;
            }

            // Only send the event if defined
            if (sendEventIfCharacter.Value)
            {
                // With sendEventIfCharacter on, hitEvent fires only when the hit player's
                // character equals eventCharacter; with it off, it fires for every non-Environment
                // hit.
                if (SendEventConditionsVerified(trigger.lastHitPlayer))
                {
                    Fsm.Event(hitEvent);
                }
            }
            else
            {
                Fsm.Event(hitEvent);
            }
        }
    }

    bool SendEventConditionsVerified(PlayerController hitPlayer)
    {
        return (hitPlayer.character == eventCharacter);
    }
}
