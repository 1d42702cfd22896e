/*
 * Detects a stick-circle special-move input. The stick must reach a sequence of points in order,
 * each within a time limit, and the configured action must be pressed; a special-move FSM event is
 * then sent if unlock, rage or lock-mode conditions allow it. Each Update records the action
 * history, evaluates the action, advances the point sequence and then decides whether to send.
 * Point lists are built on enable from the data's circle, reversed for counterclockwise, and
 * mirrored for when the player faces left. Flags on the SpecialMovesManager close the perform and
 * buffer gates until cooldown coroutines reopen them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
    public class StickCircleInputCtrl : PlayerBehaviour, IRefreshable
    {
        public StickCircleInputData data;
        /// <summary>
        /// When true, the action must be newly pressed (a rising edge in the history) together with
        /// the controller's down state. When false, holding it is enough.
        /// </summary>
        public bool actionMustBeLast;
        public Rect guiBoxPosition;

        /// <summary>
        /// Copied from data on each enable. It gates the rage-based permission in CheckSendEvent.
        /// </summary>
        private bool _requiresUnlock = true;
        private bool _circleDone;
        private bool _inputDone;
        /// <summary>
        /// The forward point sequence. _symmetricalPointCheckers holds its mirror, and
        /// _targetPointCheckers refers to whichever of the two is being matched.
        /// </summary>
        private List<PointChecker> _pointCheckers;
        private List<PointChecker> _symmetricalPointCheckers;
        private List<PointChecker> _targetPointCheckers;
        /// <summary>
        /// Index of the next point to reach. A value equal to the list count means the circle is
        /// complete.
        /// </summary>
        private int _currentCheckerIndex;
        /// <summary>
        /// Timeout coroutine that restarts after each point is reached. When it fires, progress
        /// resets.
        /// </summary>
        private Coroutine _timeChecker;
        private List<GameObject> _instantated;
        private Font _guiFont;
        private bool _canCheckAtkInput;
        /// <summary>
        /// Holds at most the last three samples of whether the action input is positive. The first
        /// and last samples are compared to detect a fresh press.
        /// </summary>
        private List<bool> _attackPressedHistory = new List<bool>();
        private SpecialMovesManager _movesManager;
        private ComboController _cc;
        private Coroutine _moveInvalidator;
        private Coroutine _moveBufferInvalidator;
        private bool _fsmEventSent;
        private bool _fsmEventBuffered;

        /// <summary>
        /// Raised only after the main FSM event is sent, not for the alternative event.
        /// </summary>
        public event EventHandler CircleInputDone;

        /// <summary>
        /// Awake runs before OnEnable, which relies on _movesManager being set here.
        /// </summary>
        private void Awake()
        {
            _fsmEventSent = false;
            _fsmEventBuffered = false;
            _movesManager = FindObjectOfType<SpecialMovesManager>();
            _cc = PlayerCtrl.GetComponentInChildren<ComboController>();
        }

        private void OnEnable()
        {
            _guiFont = Font.CreateDynamicFontFromOSFont("Roboto", 18);

            // Enabling reopens the manager's perform and buffer gates for every move, not only
            // this one.
            _movesManager.canPerformAnySpecialMove = true;
            _movesManager.canBufferAnySpecialMove = true;

            _requiresUnlock = data.requiresUnlock;

            // Construct must run before reset, because ResetPointCheckers iterates
            // _targetPointCheckers, which ConstructPointCheckers assigns.
            ConstructPointCheckers();
            ResetPointCheckers();
        }


        private void Update()
        {
            // The order matters. History is updated before CheckInput reads it, and both the
            // circle and action flags are settled before CheckSendEvent acts on them in the same
            // frame.
            UpdateAttackStateHistory();
            CheckInput();
            GetCircle();
            CheckSendEvent();
        }

        private void OnGUI()
        {
            if (!debug)
            {
                return;
            }

            GUI.color = Color.white;
            GUI.Box(guiBoxPosition, name);

            GUI.skin.font = _guiFont;
            // The label is green when the flag is set and yellow otherwise. The two labels sit 40
            // and 80 pixels below the box top.
            GUI.color = _inputDone ? Color.green : Color.yellow;
            GUI.Label(
                new Rect(
                    guiBoxPosition.x,
                    guiBoxPosition.y + 40,
                    guiBoxPosition.width,
                    guiBoxPosition.height),
                "Input Done: " + _inputDone);
            GUI.color = _circleDone ? Color.green : Color.yellow;
            GUI.Label(
                new Rect(
                    guiBoxPosition.x,
                    guiBoxPosition.y + 80,
                    guiBoxPosition.width,
                    guiBoxPosition.height),
                "Circle Done: " + _circleDone);
        }

        private void UpdateAttackStateHistory()
        {
            // Once three samples are stored, the oldest is dropped before adding. First is then
            // the sample from two frames earlier.
            if (_attackPressedHistory.Count > 2)
            {
                _attackPressedHistory.RemoveAt(0);
            }

            _attackPressedHistory.Add(
                PlayerCtrl.inputCtrl.getInput(data.input) > 0);
        }

        /// <summary>
        /// Reopens the perform gate after cooldownBetweenMoves seconds. Callers restart it, so the
        /// delay counts from the latest move.
        /// </summary>
        private IEnumerator SetCanPerformDelayed()
        {
            yield return new WaitForSeconds(_movesManager.cooldownBetweenMoves);
            _movesManager.canPerformAnySpecialMove = true;
            _fsmEventSent = false;
            _moveInvalidator = null;
        }

        /// <summary>
        /// Reopens the buffer gate after the same cooldown, counted from the latest buffered move.
        /// </summary>
        private IEnumerator SetCanBufferDelayed()
        {
            yield return new WaitForSeconds(_movesManager.cooldownBetweenMoves);
            _movesManager.canBufferAnySpecialMove = true;
            _moveBufferInvalidator = null;
        }

        /// <summary>
        /// Passes when rage equals or exceeds the minimum. For example, rage 50 with a minimum of
        /// 50 passes.
        /// </summary>
        private bool HasEnoughAdrenaline()
        {
            return _cc.rageLevel >= _movesManager.minAdrenalineRequired;
        }

        /// <summary>
        /// Closes the buffer gate, queues this move and its FSM event with the manager, and
        /// restarts the timer that reopens the gate.
        /// </summary>
        private void BufferFsmEvent()
        {
            _movesManager.canBufferAnySpecialMove = false;
            _movesManager.BufferSpecialMove(PlayerCtrl, new SpecialMovesManager.SpecialMoveBufferElement
            {
                type = data.moveName,
                fsmEventName = data.fsmInputEvent
            });

            if (_moveBufferInvalidator != null)
            {
                StopCoroutine(_moveBufferInvalidator);
                _moveBufferInvalidator = null;
            }

            _moveBufferInvalidator = StartCoroutine(SetCanBufferDelayed());
        }

        /// <summary>
        /// Closes the perform gate, sends the main event to the actions FSM, notifies listeners,
        /// spends minAdrenalineRequired rage and restarts the cooldown. Rage is removed on every
        /// send, whichever permission allowed it.
        /// </summary>
        private void SendFsmEvent()
        {
            _movesManager.canPerformAnySpecialMove = false;

            PlayerCtrl.actionsFsm.SendEvent(data.fsmInputEvent);
            CircleInputDone?.Invoke(this, EventArgs.Empty);

            _cc.RemoveRagePoints(_movesManager.minAdrenalineRequired);

            if (_moveInvalidator != null)
            {
                StopCoroutine(_moveInvalidator);
            }

            _moveInvalidator = StartCoroutine(SetCanPerformDelayed());
        }

        /// <summary>
        /// Uses the same gate and cooldown as the main event, but raises no CircleInputDone and
        /// spends no rage.
        /// </summary>
        private void SendAlternetiveFsmEvent()
        {
            PlayerCtrl.actionsFsm.SendEvent(data.alternativeFsmInputEvent);
            _movesManager.canPerformAnySpecialMove = false;

            if (_moveInvalidator != null)
            {
                StopCoroutine(_moveInvalidator);
            }

            _moveInvalidator = StartCoroutine(SetCanPerformDelayed());
        }

        private void CheckSendEvent()
        {
            // Nothing happens until both the circle and the action are done and the player may use
            // special moves.
            if (!PlayerCtrl.canPerformSpecialMoves || !_circleDone || !_inputDone)
            {
                return;
            }

            // Three alternative permissions, each requiring the move to be unlocked: free use when
            // the manager needs no rage, use with enough rage when this move requires unlock, or
            // use while the combo controller is in lock mode.
            var canPerformWithoutAdrenaline = !_movesManager.specialMovesRequireAdrenaline &&
                                              PlayerCtrl.SpecialMovesCtrl.IsSpecialMoveUnlocked(data.moveName);
            var canPerformWithRequiredAdrenaline = _requiresUnlock &&
                                                   PlayerCtrl.SpecialMovesCtrl
                                                             .IsSpecialMoveUnlocked(data.moveName) &&
                                                   HasEnoughAdrenaline();
            var canPerform = _cc.IsInLockMode && PlayerCtrl.SpecialMovesCtrl
                                                          .IsSpecialMoveUnlocked(data.moveName);

            if (canPerformWithoutAdrenaline || canPerformWithRequiredAdrenaline || canPerform)
            {
                // Airborne-only moves are sent only while the player is not grounded. Other moves
                // are sent whether grounded or not. In both cases the perform gate must be open.
                if (data.requirePlayerAirborne)
                {
                    if (!PlayerCtrl.grounded)
                    {
                        if (_movesManager.canPerformAnySpecialMove)
                        {
                            SendFsmEvent();
                        }
                        else if (_movesManager.canBufferAnySpecialMove)
                        {
                        }
                    }
                }
                else
                {
                    if (_movesManager.canPerformAnySpecialMove)
                    {
                        SendFsmEvent();
                    }
                    else if (_movesManager.canBufferAnySpecialMove)
                    {
                    }
                }
            }
            else if (PlayerCtrl.grounded && data.alternativeFsmInputEvent != string.Empty &&
                     _movesManager.canPerformAnySpecialMove)
            {
                // This is the fallback when no permission holds: a grounded player with a
                // non-empty alternative event triggers that event if the perform gate is open.
                SendAlternetiveFsmEvent();
            }
        }

        /// <summary>
        /// Builds fresh lists on each call, so any earlier progress is discarded.
        /// </summary>
        private void ConstructPointCheckers()
        {
            _circleDone = false;
            _inputDone = false;

            _pointCheckers = new List<PointChecker>();
            _symmetricalPointCheckers = new List<PointChecker>();
            _targetPointCheckers = new List<PointChecker>();
            _instantated = new List<GameObject>();

            // add all the check points of the circle.
            foreach (var circlePoint in data.circle.points)
            {
                _pointCheckers.Add(new PointChecker(circlePoint, false));
            }

            // inverse the process if the direction is counter-clockwise.
            if (data.direction == CircleExecutionDirection.Counterclockwise)
            {
                // Reversing makes the same points be visited in the opposite order.
                _pointCheckers.Reverse();
            }

            // add all the symmetrical point checkers.
            foreach (var pointChecker in _pointCheckers)
            {
                // Mirrors are built for every point, even when data.symmetrical is false.
                PointChecker sPointChecker = pointChecker.GetSymmetrical();
                _symmetricalPointCheckers.Add(sPointChecker);
            }

            if (data.symmetrical)
            {
                // Chooses the list for the current facing. Later facing changes swap it through
                // OnPlayerFacingChanged.
                _targetPointCheckers = PlayerCtrl.facingRight ? _pointCheckers : _symmetricalPointCheckers;
                PlayerCtrl.FacingChanged += OnPlayerFacingChanged;
            }
            else
            {
                // Without symmetry, the forward list is used for either facing.
                _targetPointCheckers = _pointCheckers;
            }
        }

        private bool Approx(Vector2 toCheck, Vector2 point)
        {
            // Polar mode ignores the point's length. The input must be at least radialThreshold
            // long and within angularHalfThreshold degrees of the point's direction. For example,
            // with thresholds 0.5 and 30, input (0.9, 0.3) has length about 0.95 and is about 18.4
            // degrees from point (1, 0), so it matches.
            if (data.usePolarCoords)
            {
                var inRadialThreshold = toCheck.magnitude >= data.radialThreshold;
                var angle = Mathf.Abs(Vector2.SignedAngle(toCheck, point));
                var inAngularThreshold = angle <= data.angularHalfThreshold;
                return inRadialThreshold && inAngularThreshold;
            }

            // Box mode requires each axis of the point to lie within its threshold of the input.
            // For example, with xThreshold 0.2 and input x 0.9, point x values from 0.7 to 1.1
            // pass.
            var approxX = point.x >= toCheck.x - data.xThreshold &&
                          point.x <= toCheck.x + data.xThreshold;
            var approxY = point.y >= toCheck.y - data.yThreshold &&
                          point.y <= toCheck.y + data.yThreshold;
            return approxX && approxY;
        }

        private void CheckInput()
        {
            // A fresh press is pressed in the newest sample but not in the oldest. On the first
            // frame the only sample is both first and last, so this is false.
            var atkPressed = _attackPressedHistory.Last() && !_attackPressedHistory.First();
            if (actionMustBeLast)
            {
                _inputDone = PlayerCtrl.inputCtrl.getInputDown(data.input) && atkPressed;
            }
            else
            {
                // Recomputed every frame, so _inputDone is true only while the action is held
                // above zero.
                _inputDone = PlayerCtrl.inputCtrl.getInput(data.input) > 0;
            }
        }

        /// <summary>
        /// Returns matching to the first point and clears both done flags. Only the list currently
        /// in use has its marks cleared.
        /// </summary>
        private void ResetPointCheckers()
        {
            _targetPointCheckers.ForEach(p => { p.done = false; });

            _currentCheckerIndex = 0;
            _circleDone = false;
            _inputDone = false;
            _canCheckAtkInput = false;
        }

        private IEnumerator DoCheckTime()
        {
            // Fires maxTimeBetweenPoints seconds after the last point reached. If the next point
            // has not been reached by then, the whole sequence restarts.
            yield return new WaitForSeconds(data.maxTimeBetweenPoints);
            ResetPointCheckers();
        }

        private void UpdateSuccessfulPosition(PointChecker currentPointChecker)
        {
            // Replaces the entry with a done copy in whichever list is the current target.
            _targetPointCheckers[_currentCheckerIndex] = new PointChecker(currentPointChecker.point, true);
            _currentCheckerIndex++;
            // True when only the final point remains. For example, with 8 points, reaching index 6
            // makes the index 7, which equals 8 - 1.
            _canCheckAtkInput = _currentCheckerIndex == _targetPointCheckers.Count - 1;
            // Restarting the timer gives each gap between points its own full time limit.
            if (_timeChecker != null)
            {
                StopCoroutine(_timeChecker);
            }

            _timeChecker = StartCoroutine(DoCheckTime());
        }

        private void GetCircle()
        {
            // The raw horizontal and vertical move axes form the stick position.
            float x = PlayerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
            float y = PlayerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveVertical);
            var coords = new Vector2(x, y);

            // Only the next point in order is tested, so points cannot be skipped.
            if (_currentCheckerIndex < _targetPointCheckers.Count)
            {
                PointChecker currentPointChecker = _targetPointCheckers.ElementAt(_currentCheckerIndex);
                if (Approx(coords, currentPointChecker.point))
                {
                    // With requireHoldInput, a point counts only while holdInput is positive.
                    // Otherwise passing over it is enough.
                    if (data.requireHoldInput)
                    {
                        if (PlayerCtrl.inputCtrl.getInput(data.holdInput) > 0)
                        {
                            UpdateSuccessfulPosition(currentPointChecker);
                        }
                    }
                    else
                    {
                        UpdateSuccessfulPosition(currentPointChecker);
                    }
                }
            }
            else
            {
                // Stays true until the last point's timeout, a facing change or re-enabling resets
                // progress. Until then, CheckSendEvent can fire again each time the perform gate
                // reopens.
                _circleDone = true;
            }
        }

        private void OnPlayerFacingChanged(object sender, EventArgs e)
        {
            // Resets the list in use before swapping to the list for the new facing, so turning
            // mid-circle restarts the sequence.
            ResetPointCheckers();
            _targetPointCheckers = PlayerCtrl.facingRight ? _pointCheckers : _symmetricalPointCheckers;
        }

        public void Refresh()
        {
            // Only the circle flag is cleared. The index stays at the end, so GetCircle sets the
            // flag again next frame unless progress is reset.
            _circleDone = false;
        }
    }
}
