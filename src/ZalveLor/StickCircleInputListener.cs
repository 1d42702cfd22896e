/*
 * Recognizes a stick gesture that passes through a list of points in order, optionally mirrored
 * with the player's facing. It sends inputEvent after the last point is reached while a button is
 * pressed. OnEnter builds the ordered checker lists and clears progress. Each OnUpdate reads the
 * button and advances at most one point, and every hit restarts a timer that clears progress if
 * the next point is not hit within maxTimeBetweenPoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using RewiredConsts;
using UnityEngine;
using InputAction = InputManager.InputAction;

namespace ZalveLor
{
  public struct PointChecker
  {
    public Vector2 point;
    public bool done;

    public PointChecker(Vector2 point, bool done)
    {
      this.point = point;
      this.done = done;
    }

    public PointChecker GetSymmetrical()
    {
      // Negates a nonzero x and keeps a zero x as it is, so (0.7,0.7) becomes (-0.7,0.7) and (0,1)
      // stays (0,1).
      float x = point.x > 0 || point.x < 0 ? point.x * -1 : point.x;
      Vector2 v = new Vector2(x, point.y);
      return new PointChecker(v, false);
    }

    public void SetDone(bool isDone)
    {
      done = isDone;
    }

    public override string ToString()
    {
      return "point: " + point + ", done: " + done;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        throw new NullReferenceException("Equal obj cannot be null");
      }
      
      PointChecker other = (PointChecker)obj;
      // Unity's Vector2 == is approximate, so nearly equal points count as equal. The done flag is
      // ignored.
      return this.point == other.point;
    }
  }
  
  [ActionCategory("ZalveLor/Input")]
  public class StickCircleInputListener : PlayerStateAction
  {
    public FsmString name;
    public StickCircle circle;
    public CircleExecutionDirection direction;
    public FsmBool symmetrical;
  
    public FsmFloat xThreshold = 0.1f;
    public FsmFloat yThreshold = 0.1f;
    public FsmFloat radialThreshold = 0.9f;
    public FsmFloat angularHalfThreshold = 15;
    public FsmBool usePolarCoords;

    public InputAction input;
    public FsmBool requireHoldInput;
    public InputAction holdInput;
    public FsmEvent inputEvent;

    public float maxTimeBetweenPoints = 0.5f;

    public bool debug = false;
    public Rect guiBoxPosition;
    
    private bool _circleDone = false;
    private bool _inputDone = false;

    /// <summary>
    /// _symmetricalPointCheckers mirrors each point on x, and _targetPointCheckers refers to
    /// whichever list is active rather than to a copy.
    /// </summary>
    private List<PointChecker> _pointCheckers;
    private List<PointChecker> _symmetricalPointCheckers;
    private List<PointChecker> _targetPointCheckers;
    private int _currentCheckerIndex;

    private Coroutine _timeChecker;

    private List<GameObject> _instantated;

    private Font _guiFont;

    private void ConstructPointCheckers()
    {
      _circleDone = false;
      _inputDone = false;
      
      _pointCheckers = new List<PointChecker>();
      _symmetricalPointCheckers = new List<PointChecker>();
      _targetPointCheckers = new List<PointChecker>();
      _instantated = new List<GameObject>();
    
      foreach (Vector2 point in circle.points)
      {
        _pointCheckers.Add(new PointChecker(point, false));
      }

      // The order is reversed before the mirrored list is built, so both lists share the execution
      // order.
      if (direction == CircleExecutionDirection.Counterclockwise)
      {
        _pointCheckers.Reverse();
      }

      foreach (PointChecker pointChecker in _pointCheckers)
      {
        PointChecker symChecker = pointChecker.GetSymmetrical();
        _symmetricalPointCheckers.Add(symChecker);
      }

      if (symmetrical.Value)
      {
        var facingRight = playerCtrl.facingRight;
        _targetPointCheckers = (facingRight) ? _pointCheckers : _symmetricalPointCheckers;
        // The handler is subscribed only when symmetrical is set, and OnExit unsubscribes under
        // the same test, so that value must not change while the state is active.
        playerCtrl.FacingChanged += OnPlayerFacingChanged;
      }
      else
      {
        _targetPointCheckers = _pointCheckers;
      }
    }

    private bool Approx(Vector2 toCheck, Vector2 point)
    {
      // Polar mode accepts a stick that is at least radialThreshold from the center and within
      // angularHalfThreshold degrees of the point. With the defaults, (0.95,0.2) at magnitude 0.97
      // and about 11.9 degrees matches point (1,0).
      if (usePolarCoords.Value)
      {
        bool condition = toCheck.magnitude >= radialThreshold.Value;
        float angle = Mathf.Abs(Vector2.SignedAngle(toCheck, point));
        bool condition2 = angle <= angularHalfThreshold.Value;
        return condition && condition2;
      }

      // Cartesian mode is a box test. With thresholds of 0.1, point (1,0) accepts x from 0.9 to
      // 1.1 and y from -0.1 to 0.1.
      bool xApprox = point.x >= toCheck.x - xThreshold.Value & point.x <= toCheck.x + xThreshold.Value;
      bool yApprox = point.y >= toCheck.y - yThreshold.Value & point.y <= toCheck.y + yThreshold.Value;
      return xApprox && yApprox;
    }

    private void CheckInput()
    {
      // Only the current frame counts, so the button must be down on the update that sees the
      // finished circle.
      _inputDone = playerCtrl.inputCtrl.getInput(input) > 0;
    }

    private void ResetPointCheckers()
    {
      _targetPointCheckers.ForEach(p => { p.done = false; });
      // Setting the index to 0 is what restarts the gesture, because GetCircle reads only the
      // index.
      _currentCheckerIndex = 0;
      _circleDone = false;
      _inputDone = false;
    }

    private IEnumerator DoCheckTime()
    {
      yield return new WaitForSeconds(maxTimeBetweenPoints);

      ResetPointCheckers();
    }

    private void UpdateSuccessfulPosition(PointChecker currentPointChecker)
    {
      // PointChecker is a value type, so the list entry is replaced with a new struct instead of
      // being changed in place.
      _targetPointCheckers[_currentCheckerIndex] = new PointChecker(currentPointChecker.point, true);
      _currentCheckerIndex++;
      
      if (_timeChecker != null)
      {
        StopCoroutine(_timeChecker);
      }
      
      // Restarting the timer on each hit makes the limit apply between consecutive points, not to
      // the whole gesture.
      _timeChecker = StartCoroutine(DoCheckTime());
    }

    private void GetCircle()
    {
      float h = playerCtrl.inputCtrl.getInput(InputAction.MoveHorizontal);
      float v = playerCtrl.inputCtrl.getInput(InputAction.MoveVertical);
      
      var point = new Vector2(h, v);
      
      // Only the next point in order is tested, so an update advances at most one point.
      if (_currentCheckerIndex < _targetPointCheckers.Count)
      {
        PointChecker currentPointChecker = _targetPointCheckers.ElementAt(_currentCheckerIndex);
        if (Approx(point, currentPointChecker.point))
        {
          if (requireHoldInput.Value)
          {
            if (playerCtrl.inputCtrl.getInput(holdInput) > 0)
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
        // Set on the update after the last point is hit, and kept until a reset.
        _circleDone = true;
      }
    }

    public override void Awake()
    {
      if (debug) 
        Fsm.HandleOnGUI = true;
    }

    public override void OnEnter()
    {
      _guiFont = Font.CreateDynamicFontFromOSFont("Roboto", 18);
      ConstructPointCheckers();
      ResetPointCheckers();
    }

    private void OnPlayerFacingChanged(object sender, EventArgs e)
    {
      // Switches lists but keeps the index, so progress carries over onto the mirrored points.
      _targetPointCheckers = (playerCtrl.facingRight) ? _pointCheckers : _symmetricalPointCheckers;
    }

    public override void OnUpdate()
    {
      CheckInput();
      GetCircle();
      
      // The timer keeps running after the last point, so the button must be pressed within
      // maxTimeBetweenPoints or progress is cleared.
      if (_circleDone && _inputDone)
      {
        Fsm.Event(inputEvent);
      }
    }

    public override void OnExit()
    {
      if (_timeChecker != null)
      {
        StopCoroutine(_timeChecker);
      }
      
      if (symmetrical.Value)
      {
        playerCtrl.FacingChanged -= OnPlayerFacingChanged;
      }
      
      if (debug)
        Fsm.HandleOnGUI = false;
    }

    public override void OnGUI()
    {
    }

    private string CheckersToString(List<PointChecker> checkers)
    {
      string stringToReturn = string.Empty;
      checkers.ForEach(c =>
      {
        stringToReturn += "[" + c.ToString() + "]\n";
      });
      return stringToReturn;
    }
  }
}
