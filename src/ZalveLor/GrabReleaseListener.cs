/*
 * Waits for the Grab input to be released, then sends quickReleaseEvent if that happens within
 * quickTime of entry or releaseEvent after it, and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class GrabReleaseListener: PlayerStateAction
    {
        public FsmEvent quickReleaseEvent;
        public FsmFloat quickTime;
        public FsmEvent releaseEvent;


        private bool _punchUp;
        private bool _jumpUp;
        private float _startTime;

        public override void OnEnter()
        {
            _startTime = Utilities.GetCurrentGameTime();
            CheckInput();
        }

        public override void OnUpdate()
        {
            CheckInput();
        }

        private void CheckInput()
        {
            var solvedIn = InputManager.GetInputUp(
                playerCtrl.SpecificInputCtrl.inputSource,
                InputManager.InputAction.Grab
            );

            if (!solvedIn) return;

            var elapsed = Utilities.GetElapsedTimeSince(_startTime);

            // With quickTime 0.3, a release after 0.2 seconds is quick, while one at exactly 0.3
            // is not.
            Fsm.Event(elapsed < quickTime.Value ? quickReleaseEvent : releaseEvent);
            Finish();
        }
    }
}
