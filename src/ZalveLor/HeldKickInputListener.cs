/*
 * Sends success and finishes once the input has been held for requiredHoldTime; releasing it first
 * finishes without the event.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class HeldKickInputListener : PlayerStateAction
    {
        public InputManager.InputAction input;
        public FsmFloat requiredHoldTime;
        public FsmEvent success;

        private float _startTime, _endTime;
        private bool _startCheck, _endCheck;
        private bool _canCheckDown;

        public override void OnEnter()
        {
            _canCheckDown = true;
            _startTime = 0;
            _startCheck = false;
        }

        public override void OnExit()
        {
            _canCheckDown = true;
            _startCheck = false;
        }

        public override void OnUpdate()
        {
            if (InputManager.GetInput(
                    playerCtrl.SpecificInputCtrl.inputSource, input) > 0
                && _canCheckDown)
            {
                // Cleared so the hold start is recorded only once per entry, from the first frame
                // the input reads above zero.
                _canCheckDown = false;
                _startTime = Utilities.GetCurrentGameTime();
                _startCheck = true;
            }

            var up = InputManager.GetInputUp(
                playerCtrl.SpecificInputCtrl.inputSource, input
            );

            // Checked before the hold time, so a release in the frame the time is reached still
            // ends without success.
            if (up)
            {
                Finish();
                return;
            }

            // With requiredHoldTime 0.5 and a press at 2.0, the event fires on the first update at
            // 2.5 or later.
            if (_startCheck && Utilities.GetElapsedTimeSince(_startTime) >= requiredHoldTime.Value)
            {
                Fsm.Event(success);
                Finish();
            }
        }
    }
}
