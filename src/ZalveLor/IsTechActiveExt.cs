using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class IsTechActiveExt : PlayerStateAction
    {
        public FsmEvent active;
        public FsmFloat maxCheckTime;

        private float _startTime;

        /// <summary>
        /// Fires active only when tech is on within maxCheckTime of entering; otherwise it sends
        /// nothing and does not finish.
        /// </summary>
        public override void OnEnter()
        {
            _startTime = Utilities.GetCurrentGameTime();
            Check();
        }

        public override void OnUpdate()
        {
            Check();
        }

        void Check()
        {
            // The time window is measured from entry, and the check repeats on each update
            // while the state stays active.
            if (Utilities.GetElapsedTimeSince(_startTime) <= maxCheckTime.Value &&
                playerCtrl.TechCtrl.TechActive)
            {
                Fsm.Event(active);
            }
        }
    }
} // namespace ZalveLor
