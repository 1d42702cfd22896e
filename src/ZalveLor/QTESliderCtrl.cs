/*
 * Runs a slider quick-time event. A cursor moves back and forth between 0 and 1 on every frame.
 * Steps lie on open intervals of the slider. Another component creates them and adds them to
 * InstantiatedSteps. Pressing the required input while the cursor is inside a step completes that
 * step. When every step is complete, the fail timer is stopped and AllStepsCompleted is raised. If
 * the real-time timer runs out first, Failed is raised and the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Data for one step, set in the Inspector. position and width are fractions of the slider's
    /// length.
    /// </summary>
    [Serializable]
    public class QTESliderStepData
    {
        public InputManager.InputAction inputRequired;
        public InputManager.InputSource inputSource;
        [Range(0, 1)]
        public float position;
        [Range(0, 1)]
        public float width;
    }

    public class QTEStepEventArgs : EventArgs
    {
        public QTESliderStepCtrl step;
    }
    
    public class QTESliderCtrl : BaseBehaviour, IQuickTimeEvent
    {
        public float maxTimeToComplete;
        public float cursorSpeed;
        public QTESliderStepData[] steps;
        
        private Coroutine _failChecker;

        public event EventHandler SliderEndReached;
        public event EventHandler SliderStartReached;
        public event EventHandler AllStepsCompleted;
        public event EventHandler Failed;
        public event EventHandler<QTEStepEventArgs> StepCompleted;
        public event EventHandler<QTEStepEventArgs> StepCompleting;
        
        public float CurrentCursorPosition { get; set; }

        public float Direction { get; set; }
        public List<QTESliderStepCtrl> InstantiatedSteps { get; set; }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which sets these
        /// default values.
        /// </summary>
        private void Reset()
        {
            cursorSpeed = 0.05f;
            maxTimeToComplete = 3;
        }

        private void Awake()
        {
            InstantiatedSteps = new List<QTESliderStepCtrl>();
            CurrentCursorPosition = 0;
            Direction = 1;
            if (_failChecker != null)
            {
                StopCoroutine(_failChecker);
                _failChecker = null;
            }
        }

        private void Start()
        {
            // The timer starts once whoever created the slider has set maxTimeToComplete. It uses
            // real time, so it keeps running while the game's timescale is paused or slowed.
            _failChecker = StartCoroutine(CheckTimeFail());
        }

        private void Update()
        {
            // The cursor moves by a fixed amount each frame, not scaled by time. At 0.05 it goes
            // from 0 to 1 in 20 frames.
            CurrentCursorPosition += cursorSpeed * Direction;

            // The cursor is not clamped. For example, 0.96 + 0.05 = 1.01 raises SliderEndReached
            // and reverses the direction, and the next frame brings it back to 0.96.
            if (CurrentCursorPosition >= 1)
            {
                SliderEndReached?.Invoke(this, null);
                Direction = -1;
            }

            if (CurrentCursorPosition <= 0)
            {
                SliderStartReached?.Invoke(this, null);
                Direction = 1;
            }

            // If steps overlap, only the first matching one in InstantiatedSteps is checked.
            QTESliderStepCtrl current = GetCurrentStep();
            if (current != null)
            {
                // Input is tested only while the cursor is inside a step. A press outside every
                // step has no effect.
                bool isInput = InputManager.GetInputDown(current.inputSource, current.inputRequired);
                if (isInput)
                {
                    // StepCompleting is raised before Completed is set, while the step is still
                    // active. StepCompleted is raised after, when the step has been deactivated.
                    StepCompleting?.Invoke(this, new QTEStepEventArgs() { step = current });
                    current.Completed = true;
                    StepCompleted?.Invoke(this, new QTEStepEventArgs() { step = current });
                    
                    if (debug) Debug.Log(LogTag + "Input correct");
                }
            }

            // All returns true for an empty list. While InstantiatedSteps is empty, or once every
            // step is complete, this branch runs on each Update.
            bool allStepsCompleted = InstantiatedSteps.All(s => s.Completed);
            if (allStepsCompleted)
            {
                if (_failChecker != null)
                {
                    StopCoroutine(_failChecker);
                    _failChecker = null;
                }
                
                AllStepsCompleted?.Invoke(this, null);
            }
        }

        private QTESliderStepCtrl GetCurrentStep()
        {
            // The bounds are strict. With position 0.3 and width 0.2 the step covers (0.3, 0.5),
            // so a cursor at exactly 0.3 or 0.5 is outside it.
            return InstantiatedSteps.FirstOrDefault(s => CurrentCursorPosition > s.position && CurrentCursorPosition < s.position + s.width);
        }

        private IEnumerator CheckTimeFail()
        {
            // The wait uses real time, so pausing or slowing the timescale does not extend the
            // limit.
            yield return new WaitForSecondsRealtime(maxTimeToComplete);
            
            Failed?.Invoke(this, null);
            Remove();
        }

        /// <summary>
        /// Stops the fail timer before destroying the object. It is called after a failure and can
        /// also be called from outside.
        /// </summary>
        public void Remove()
        {
            if (_failChecker != null)
            {
                StopCoroutine(_failChecker);
                _failChecker = null;
            }
            Destroy(gameObject);
        }
    }
}
