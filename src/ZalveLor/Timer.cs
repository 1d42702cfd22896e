/*
 * Counts time on fixed steps from entry and sends finishEvent and finishes once the count reaches
 * time. Awake turns on fixed-update handling, which OnFixedUpdate needs in order to run.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    [ActionCategory("ZalveLor")]
    public class Timer : FsmStateAction
    {
        public FsmFloat time;
        public FsmBool unscaledTime;
        public FsmEvent finishEvent;

        private float currTime;

        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            currTime = 0;
        }

        public override void OnFixedUpdate()
        {
            currTime += unscaledTime.Value ? Time.unscaledDeltaTime : Time.deltaTime;

            // The test is >=, so a time of 0 or less fires on the first fixed step.
            if (currTime >= time.Value) {
                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
