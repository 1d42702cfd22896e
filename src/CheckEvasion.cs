/*
 * Lets a player evade an opponent's attack when this action's state is entered. The first
 * qualifying attack is found either right away or later. On enter, the action scans the players
 * the named sensor already detects for an EvasionTargetController whose owner targets this player
 * and faces it. If that fails, it subscribes to the sensor's found and lost events and to each
 * target's BecameEvadable event, so an attack that becomes evadable later runs the same trigger
 * path. A ParryAntispamCtrl timestamp applies a cooldown to both paths. OnExit stamps that
 * timestamp again and removes every subscription that was made.
 */
using ZalveLor;
using ZalveLor.NewZalveLor.Scripts.Sensors;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheckEvasion : PlayerStateAction
{
    /// <summary>
    /// Matched against GameObject names of PlayerSensor children, inactive ones included.
    /// </summary>
    public FsmString sensorName;
    public FsmEvent evasionEvent;
    public FsmString evasionSentence;
    /// <summary>
    /// When bound to a variable, it receives evasionSentence on every enter past the Normal check,
    /// whether or not an evasion follows.
    /// </summary>
    public FsmString storeEvasionSentence;
    public FsmBool everyFrame;
    /// <summary>
    /// Set to the attacker's PlayerController GameObject just before evasionEvent fires.
    /// </summary>
    [UIHint(UIHint.Variable)] public FsmGameObject offender;
    [ArrayEditor(VariableType.Unknown)] public FsmArray conditions;
    /// <summary>
    /// A target qualifies when its AvoidableBy equals this value or is ParryAndEvasion.
    /// </summary>
    public CounterType counterType;
    public FsmBool techAntiSpam;

    ParryAntispamCtrl _pac;
    PlayerSensor _sensor;
    /// <summary>
    /// Holds exactly the targets that carry this action's BecameEvadable handler, so OnExit and
    /// OnPlayerLost can remove it from each one.
    /// </summary>
    HashSet<EvasionTargetController> _evasionTargets;

    public override void Reset()
    {
        sensorName = "FrontSensor";
        evasionEvent = null;
        evasionSentence = "EVASION!";
        storeEvasionSentence = new FsmString { UseVariable = true };
        everyFrame = true;
        offender = null;
    }

    public override void OnEnter()
    {
        // Looked up before the Normal-mode early return, so OnExit still restarts the cooldown
        // when the action finishes at once.
        _pac = playerCtrl.GetComponentInChildren<ParryAntispamCtrl>();
        if(playerCtrl.GetCurrentPlayerVersion().versionName == "Normal") //normal mode cant evade
        {
            Finish();
            return;
        }
        if (!storeEvasionSentence.IsNone) storeEvasionSentence.Value = evasionSentence.Value;
        // With several sensors of the same name, only the first one found is used.
        _sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true)
                .FirstOrDefault(s => s.name == sensorName.Value);
        if (_sensor == null)
        {
            Debug.LogErrorFormat("{0}Entity sensor '{1}' not available.", LogTag, sensorName.Value);
            Finish();
            return;
        }

        // These handlers stay attached until OnExit, which removes them whenever _sensor was
        // found.
        _sensor.PlayerFound += OnPlayerFound;
        _sensor.PlayerLost += OnPlayerLost;
        // Null entries and players without an EvasionTargetController are dropped from the
        // snapshot.
        var detectedPlayers = _sensor.detectedPlayers
            .Where(p => p != null)
            .Select(p => p.GetComponentInChildren<EvasionTargetController>())
            .Where(etc => etc != null)
            .ToArray();
        // Only the first target that is Avoidable, targets this player and faces it is taken. If
        // its AvoidableBy does not match, the other targets are not tried and the code falls
        // through to subscribing.
        var evasionTarget = detectedPlayers
            .FirstOrDefault(etc => etc.Avoidable && IsTargetingMe(etc) && AreConditionsVerified(playerCtrl, etc.PlayerCtrl));

        // Cooldown example: last parry at 10.0 and minTimeBetweenTechPress 0.5. At 10.3 the diff
        // is 0.3, so the player is not ready; at 10.5 the player is ready. Without a
        // ParryAntispamCtrl the player is always ready.
        bool readyToGetTech = true;
        if (_pac != null)
        {
            var current = Utilities.GetCurrentGameTime();
            var diff = current - _pac.LastTimeParried;
            readyToGetTech = diff >= _pac.minTimeBetweenTechPress;

        }

        if (evasionTarget != null)
        {
            
            // A type mismatch or a cooldown still running falls through to the subscription path,
            // so BecameEvadable can still trigger the evasion later.
            if (evasionTarget.AvoidableBy == counterType || evasionTarget.AvoidableBy == CounterType.ParryAndEvasion)
            {
                if (readyToGetTech)
                {
                    TriggerEvasion(evasionTarget);
                    return;
                }

            }
        }

        // Players in this snapshot get a BecameEvadable handler here, later ones in OnPlayerFound.
        // The set must exist before OnPlayerFound runs, or Add would throw.
        _evasionTargets = new HashSet<EvasionTargetController>(detectedPlayers);
        foreach (var etc in _evasionTargets) etc.BecameEvadable += OnEvasionTargetBecameEvadable;
    }

    public override void OnExit()
    {
        // _sensor is null when OnEnter stopped at the Normal check or at the missing sensor.
        if (_sensor != null)
        {
            _sensor.PlayerFound -= OnPlayerFound;
            _sensor.PlayerLost -= OnPlayerLost;
        }
        // Null when OnEnter returned before building the set, including when it triggered an
        // evasion at once.
        if(_evasionTargets != null)
        {
            foreach (var etc in _evasionTargets) etc.BecameEvadable -= OnEvasionTargetBecameEvadable;
        }

        
        if(_pac != null)
        {
            // Stamped on every exit, with or without an evasion, so the cooldown counts from
            // leaving this state.
            _pac.LastTimeParried = Utilities.GetCurrentGameTime();
        }
    }

    /// <summary>
    /// Depends on _evasionTargets already existing, which OnEnter ensures on its subscription path.
    /// </summary>
    void OnPlayerFound(object sender, PlayerSensorEventArgs args)
    {
        var player = args.player;
        var etc = player.GetComponentInChildren<EvasionTargetController>();
        if (etc != null)
        {
            etc.BecameEvadable += OnEvasionTargetBecameEvadable;
            _evasionTargets.Add(etc);
        }
    }

    /// <summary>
    /// The Contains check makes sure only targets this action subscribed to are unsubscribed and
    /// removed.
    /// </summary>
    void OnPlayerLost(object sender, PlayerSensorEventArgs args)
    {
        var player = args.player;
        var etc = player.GetComponentInChildren<EvasionTargetController>();
        if (etc != null && _evasionTargets.Contains(etc))
        {
            etc.BecameEvadable -= OnEvasionTargetBecameEvadable;
            _evasionTargets.Remove(etc);
        }
    }

    /// <summary>
    /// Runs the same cooldown, counter-type, targeting and facing checks as OnEnter, but not the
    /// Avoidable flag; the event itself stands in for it.
    /// </summary>
    void OnEvasionTargetBecameEvadable(object sender, EventArgs args)
    {
        bool readyToGetTech = true;
        if (_pac != null)
        {
            var current = Utilities.GetCurrentGameTime();
            var diff = current - _pac.LastTimeParried;
            readyToGetTech = diff >= _pac.minTimeBetweenTechPress;

        }

        // Every handler attached here is on an EvasionTargetController, and the cast relies on
        // that being the sender.
        var etc = (EvasionTargetController)sender;

        // Like the check on enter, this path tests AvoidableBy and the facing conditions.
        if ((etc.AvoidableBy == counterType || etc.AvoidableBy == CounterType.ParryAndEvasion)
            && IsTargetingMe(etc) && AreConditionsVerified(playerCtrl, etc.PlayerCtrl) && readyToGetTech) TriggerEvasion(etc);

        
    }

    /// <summary>
    /// The offender is stored before the event fires, so the states that evasionEvent enters can
    /// read it.
    /// </summary>
    private void TriggerEvasion(EvasionTargetController etc)
    {
        SlowMotionManager.Instance.Disable(false);
        offender.Value = etc.PlayerCtrl.gameObject;
        Fsm.Event(evasionEvent);
        Finish();
    }

    /// <summary>
    /// An owner with an AITargetCtrl is checked through its current lock-on player; an owner
    /// without one is checked through the manually set CustomTarget. Returns true only when that
    /// player is this one.
    /// </summary>
    bool IsTargetingMe(EvasionTargetController etc)
    {
        var owner = etc.GetComponentInParent<PlayerController>();
        var aiCtrl = owner.GetComponentInChildren<AITargetCtrl>();
        PlayerController other;
        if (aiCtrl == null)
        {
            // With no CustomTarget, other stays null and the method returns false.
            if (etc.CustomTarget == null) Debug.Log("EvasionTargetController.CustomTarget is null, this is supposed " +
                                                   "to be used manually if the AI of a specific enemy must be disabled. " +
                                                   "Please assign it before using it.");
            other = etc.CustomTarget;
        }
        else
        {
            var lockOn = aiCtrl.currTarget;
            other = lockOn.targetPlayer;
        }
        return other == playerCtrl;
    }

    bool AreConditionsVerified(PlayerController me, PlayerController other)
    {
        if (me.transform.position.x < other.transform.position.x)
            return me.facingRight && !other.facingRight;
        else
            return !me.facingRight && other.facingRight;
    }
}
