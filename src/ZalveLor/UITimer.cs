/*
 * Waits for time seconds, then sends finishEvent if one is set and finishes the action.
 */
using HutongGames.PlayMaker;

using UnityEngine.UI;
using UnityEngine;

namespace ZalveLor
{
    public class UITimer : FsmStateAction
    {
        public FsmFloat time;
        public FsmEvent finishEvent;
        public bool realTime;

        private float startTime;
        private float currentTime;

        public override void Reset()
        {
            time = 1f;
            finishEvent = null;
        }

        public override void OnEnter()
        {
            startTime = FsmTime.RealtimeSinceStartup;
            currentTime = 0;
        }

        public override void OnUpdate()
        {
            if (realTime)
            {
                // realTime measures elapsed wall-clock time since entry and ignores
                // Time.timeScale. Otherwise Time.deltaTime is summed, so with timeScale 0.5 a
                // one-second timer takes two real seconds.
                currentTime = FsmTime.RealtimeSinceStartup - startTime;
            }
            else
            {
                currentTime += Time.deltaTime;
            }

            // The test is strictly greater than, so the timer ends on the first frame after time
            // has passed.
            if (currentTime > time.Value)
            {
                if (finishEvent != null) { Fsm.Event(finishEvent); }
                Finish();
            }
        }
    }

}
