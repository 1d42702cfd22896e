/*
 * Base for actions that accept input only in a time window. OnInputAvailable is called on entry
 * and every frame while the time since entry lies between fromTime and toTime.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class PlayerTimedInputStateAction:PlayerStateAction
    {
        public FsmFloat fromTime;
        public FsmFloat toTime;
        
        protected bool canGetInput;

        private float _startTime;
        
        public override void OnEnter()
        {
            _startTime = Utilities.GetCurrentGameTime();
            CheckTime();
        }

        public override void OnUpdate()
        {
            CheckTime();
        }

        protected virtual void OnInputAvailable()
        {
            
        }

        private void CheckTime()
        {
            var elapsedTime = Utilities.GetElapsedTimeSince(_startTime);
            var belowMin = elapsedTime < fromTime.Value;
            var aboveMax = elapsedTime > toTime.Value;

            // Both ends count: with fromTime 0.2 and toTime 0.5, elapsed 0.2 and 0.5 call the
            // hook, 0.51 does not.
            if (!belowMin && !aboveMax)
                OnInputAvailable();
        }
    }
}
