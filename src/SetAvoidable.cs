/*
 * Marks the player as avoidable through its child EvasionTargetController during a window of the
 * state. Avoidance is limited to one counter type and can be aimed at the nearest character of a
 * chosen kind. The window is measured either in game time since entering or in animation time,
 * absolute or normalized, and is checked again on every update. With alwaysInState the flag is set
 * once on entry and updates are skipped. Leaving the state clears the flag and any custom target.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class SetAvoidable : PlayerStateAction {
    public FsmFloat fromTime;
    public FsmFloat toTime;
    public bool fromTimeAbs;
    public bool toTimeAbs;
    public FsmBool useGameTime;
    public FsmFloat fromGameTime;
    public FsmFloat toGameTime;
    public FsmBool alwaysInState;
    public CounterType allowedType;
    public FsmBool customTargetIsCharacter;
    public PlayerController.Character customCharacterTarget;

    private float _timePassed;
    EvasionTargetController _evasionTargetController;
    bool tooSoon;
    bool tooLate;
    private float _startTime;
    private PlayerController _customTarget;

    public override void OnEnter() {
        // Recorded first so the game-time window counts from the moment of entry.
        _startTime = Utilities.GetCurrentGameTime();
        _evasionTargetController = playerCtrl.GetComponentInChildren<EvasionTargetController>();
	    if (customTargetIsCharacter.Value) {
	        // Looked up once on entry; the same character is reused for every later check in this
	        // state.
	        _customTarget = Utilities.GetClosestCharacter(Owner, customCharacterTarget);
	    }
        if (alwaysInState.Value) {
            if (customTargetIsCharacter.Value) {
                _evasionTargetController.CustomTarget = _customTarget;
            }
            _evasionTargetController.AvoidableBy = allowedType;
            _evasionTargetController.Avoidable = true;
            return;
        }

        CheckTime();
    }

    public override void OnUpdate() {
        if (alwaysInState.Value) return;
        CheckTime();
    }

    public override void OnExit() {
        if (customTargetIsCharacter.Value) {
            _evasionTargetController.CustomTarget = null;
        }
        _evasionTargetController.Avoidable = false;
        _timePassed = 0;
    }

    private void CheckTime() {
        if (useGameTime.Value) {
            var now = Utilities.GetElapsedTimeSince(_startTime);
            // Both bounds are exclusive here: with fromGameTime 0.1 and toGameTime 0.4, the player
            // is avoidable at 0.25 but not at exactly 0.1.
            var ok = now > fromGameTime.Value && now < toGameTime.Value;
            if (ok) {
                if (customTargetIsCharacter.Value) {
                    _evasionTargetController.CustomTarget = _customTarget;
                }
                _evasionTargetController.AvoidableBy = allowedType;
                _evasionTargetController.Avoidable = true;
            } else {
                if (customTargetIsCharacter.Value) {
                    _evasionTargetController.CustomTarget = null;
                }
                _evasionTargetController.Avoidable = false;
            }
            return;
        }
        
        var animTime = animationCtrl.time;
        var animTimeNorm = animationCtrl.normalizedTime;

        // Each bound picks its own time base, so a normalized start can pair with an absolute end.
        // The bounds here are inclusive. Example with both normalized, fromTime 0.2 and toTime
        // 0.5: at normalizedTime 0.3 neither flag is set and the player becomes avoidable; at 0.6
        // tooLate is set and avoidance is turned off.
        tooSoon = (fromTimeAbs ? animTime : animTimeNorm) < fromTime.Value;
        tooLate = (toTimeAbs ? animTime : animTimeNorm) > toTime.Value;

        if (!tooSoon && !tooLate) {
            if (customTargetIsCharacter.Value) {
                _evasionTargetController.CustomTarget = _customTarget;
            }
            _evasionTargetController.AvoidableBy = allowedType;
            _evasionTargetController.Avoidable = true;
        } else {
            if (customTargetIsCharacter.Value) {
                _evasionTargetController.CustomTarget = null;
            }
            _evasionTargetController.Avoidable = false;
        }
    }

    private void CheckTimeOld() {
        _timePassed += Time.deltaTime;
            
        if (_timePassed >= fromTime.Value && _timePassed <= toTime.Value) {
            if (customTargetIsCharacter.Value) {
                _evasionTargetController.CustomTarget = _customTarget;
            }
            _evasionTargetController.AvoidableBy = allowedType;
            _evasionTargetController.Avoidable = true;
        } else {
            if (customTargetIsCharacter.Value) {
                _evasionTargetController.CustomTarget = null;
            }
            _evasionTargetController.Avoidable = false;
        }
    }
    
}
