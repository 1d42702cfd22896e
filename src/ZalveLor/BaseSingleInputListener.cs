/*
 * Narrows the listener to one input action and one entry type. An entry is accepted only if its
 * time since the state began, as a fraction of the animation's length, lies between fromTime and
 * toTime. An accepted entry is removed from the controller's buffer.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Input")]
    public abstract class BaseSingleInputListener : BaseInputListener
    {
        private float startTime;

        public abstract InputManager.InputAction input { get; }
        public abstract InputEntry.Type inputType { get; }

        public override void OnEnter()
        {
            // Recorded before base.OnEnter, because that call may already run checkCondition when
            // fromTime is 0.
            startTime = Time.time;
            base.OnEnter();
        }

        protected override bool checkCondition()
        {
            var entries = inputCtrl.peekInputs(1, inputType);
            var entry = entries.SingleOrDefault();

            if (entry != null)
            {
                bool inputMatched = entry.inputName == input.ToString();
                bool entryMatched = entry.type == inputType;
                // Example: startTime 10, entry.time 10.3 and endTime 0.6 give 0.5, which is inside
                // a 0.2 to 1 window.
                float percentageTime = ((entry.time - startTime) / animationCtrl.endTime);
                bool inputTooSoon = percentageTime < fromTime;
                bool inputTooLate = percentageTime > toTime;

                if (inputMatched && entryMatched && !inputTooSoon && !inputTooLate)
                {
                    inputCtrl.popInput();
                    return true;
                }
                else if (inputTooLate)
                {
                    // An entry past the window ends the listener. An entry that is too early or
                    // doesn't match stays in the buffer for a later check.
                    Finish();
                    return false;
                }
            }

            return false;
        }
    }
}
