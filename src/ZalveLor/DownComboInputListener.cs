/*
 * Detects tech, punch and down pressed together within a time window measured from state entry. It
 * either sends inputEvent or, in buffer mode, writes true into saveBufferResult. Input is checked
 * once on enter, before the window starts, and then each frame while elapsed time lies between
 * fromTime and toTime. The first detection finishes the action. With onlyIfAngry set, nothing
 * happens unless the player's current version is named Angry.
 */
using System.Timers;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class DownComboInputListener : PlayerStateAction
    {
        public FsmFloat fromTime;
        public FsmFloat toTime;
        public FsmEvent inputEvent;
        public bool useAsBuffer;
        public FsmBool saveBufferResult;
        public bool onlyIfAngry;
        public bool debug;

        float _startTime;
        /// <summary>
        /// Guards against firing twice within one activation; cleared on each enter.
        /// </summary>
        bool _eventFired;

        public override void Reset()
        {
            fromTime = 0f;
            toTime = 1f;
            saveBufferResult = new FsmBool() { UseVariable = true };
        }

        public override void OnEnter()
        {
            if (onlyIfAngry && playerCtrl.GetCurrentPlayerVersion().versionName != "Angry")
            {
                Finish();
                return;
            }
            _eventFired = false;
            CheckInput();
            // Recorded after the first check, so that check ignores the window.
            _startTime = Utilities.GetCurrentGameTime();
        }

        public override void OnUpdate()
        {
            if (onlyIfAngry && playerCtrl.GetCurrentPlayerVersion().versionName != "Angry")
            {
                return;
            }
            var elapsedTime = Utilities.GetElapsedTimeSince(_startTime);
            var notYet = elapsedTime < fromTime.Value;
            var past = elapsedTime > toTime.Value;
            if (!notYet && !past)
            {
                CheckInput();
            }
        }

        void CheckInput()
        {

            var tech = InputManager.GetInput(InputManager.InputAction.Tech);
            // Tech must be pressed; vertical below zero and punch above zero are then both
            // required.
            if (tech <= 0)
            {
                return;
            }
            var verticalAxis = InputManager.GetInput(InputManager.InputAction.MoveVertical);
            var down = verticalAxis < 0;
            var punch = InputManager.GetInput(InputManager.InputAction.Punch);
            var twoPeople = punch > 0;
            if (down && twoPeople && !_eventFired)
            {
                if (useAsBuffer)
                {
                    // In buffer mode with no variable bound, no event is sent and nothing is
                    // stored; the action just finishes.
                    if (!saveBufferResult.IsNone)
                    {
                        saveBufferResult.Value = true;
                    }
                }
                else
                {
                    Fsm.Event(inputEvent);
                }
                if (debug)
                {
                    Debug.Log("Down Combo Detected");
                }
                _eventFired = true;
                Finish();
            }
        }
    }
}
