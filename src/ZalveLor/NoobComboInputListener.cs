/*
 * Waits for the punch input while both movement axes are near zero. On the first match it either
 * sends inputEvent or, in buffer mode, writes true into saveBufferResult, and then finishes.
 * OnEnter checks once right away. OnUpdate checks only while the game time since entry lies within
 * fromTime to toTime, both ends included.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor 
{
    public class NoobComboInputListener : PlayerStateAction
    {
        public FsmFloat fromTime;
        public FsmFloat toTime;
        public FsmEvent inputEvent;
        public bool useAsBuffer;
        public FsmBool saveBufferResult;
        public bool debug;

        float _startTime;
        bool _canSendEvent;
        bool _eventFired;
        public override void Reset()
        {
            // A variable-backed FsmBool with no variable bound counts as None, so buffer mode
            // writes nothing unless a variable is chosen.
            saveBufferResult = new FsmBool { UseVariable = true };
        }
        public override void OnEnter()
        {
            _eventFired = false;
            CheckInput();
            // The window is measured from after the entry check, so that first check happens
            // whatever fromTime is.
            _startTime = Utilities.GetCurrentGameTime();
        }
        public override void OnUpdate()
        {
            var t = Utilities.GetElapsedTimeSince(_startTime);
            // biggerThanThreshold is true before the window opens, and lessThanThreshold is true
            // after it closes. With fromTime 0.2 and toTime 0.5, checks run from t = 0.2 through t
            // = 0.5.
            var biggerThanThreshold = t < fromTime.Value;
            var lessThanThreshold = t > toTime.Value;

            if (!biggerThanThreshold && !lessThanThreshold) {
                CheckInput();
            }
        }
        void CheckInput()
        {
            var yAxis = InputManager.GetInput(InputManager.InputAction.MoveVertical);
            // Dead zone: an axis reading of 0.05 counts as no input, and 0.1 or more does not.
            var noInputY = Mathf.Abs(yAxis) < 0.1f;

            var xAxis = InputManager.GetInput(InputManager.InputAction.MoveHorizontal);
            var noInputX = Mathf.Abs(xAxis) < 0.1f;

            var punchInput = InputManager.GetInput(InputManager.InputAction.Punch);
            var noobComboInput = punchInput > 0;

            var condition = noInputX && noInputY && noobComboInput;

            if (condition && !_eventFired)
            {
                if (useAsBuffer)
                {
                    // In buffer mode with no bound variable, the match still finishes the action
                    // but records nothing.
                    if (!saveBufferResult.IsNone) {
                        saveBufferResult.Value = true;
                    }
                }
                else
                {
                    Fsm.Event(inputEvent);
                }

                if (debug) Debug.Log("Noob Combo Detected");
                // The flag stops a second send if CheckInput runs again after Finish in the same
                // entry.
                _eventFired = true;

                Finish();
            }
        }
    }
}
