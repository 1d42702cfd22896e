/*
 * Detects a dash followed by a punch. While the state is active, it listens to the player's
 * DashCtrl: each dash stores its direction, and a dash in the allowed direction relative to facing
 * sets _done. When the timed-input base calls OnInputAvailable after such a dash, it writes true
 * into storeBufferResult in buffer mode or fires eventIfDashPunch otherwise. Either way
 * punchRequired can demand that punch is pressed that frame. It then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class DashPunchListener : PlayerTimedInputStateAction
    {
        /// <summary>
        /// Directions are relative to where the player faces, not to screen left and right.
        /// </summary>
        public enum DashAllowedDirection
        {
            Back,
            Front,
            Both
        }

        public FsmEvent eventIfDashPunch;

        [ObjectType(typeof(DashCtrl.DashDirection))]
        public FsmEnum storeDirection;

        public FsmBool useAsBuffer;
        public FsmBool storeBufferResult;
        public FsmBool punchRequired;
        public DashAllowedDirection allowedDirection;
        /// <summary>
        /// Cleared on enter, so a dash seen during an earlier activation does not carry over.
        /// </summary>
        private bool _done;

        public override void Reset()
        {
            _done = false;
        }

        public override void OnEnter()
        {
            _done = false;
            playerCtrl.DashCtrl.DashPerformed += OnDashPunchPerformed;
        }

        public override void OnExit()
        {
            playerCtrl.DashCtrl.DashPerformed -= OnDashPunchPerformed;
        }

        protected override void OnInputAvailable()
        {
            var inputValue = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Punch);
            bool isPunchDown = playerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Punch);
            if (_done)
            {
                if (useAsBuffer.Value)
                {
                    if (punchRequired.Value)
                    {
                        if (isPunchDown)
                        {
                            storeBufferResult.Value = true;
                            _done = false;
                        }
                    }
                    else
                    {
                        storeBufferResult.Value = true;
                        _done = false;
                    }
                }
                else
                {
                    if (punchRequired.Value)
                    {
                        if (isPunchDown)
                        {
                            Fsm.Event(eventIfDashPunch);
                            _done = false;
                        }
                    }
                    else
                    {
                        Fsm.Event(eventIfDashPunch);
                        _done = false;
                    }
                }
                // Runs whenever a qualifying dash was seen, even when punch was required and not
                // pressed that frame, which ends listening with no result.
                Finish();
            }
        }

        private void OnDashPunchPerformed(object sender, DashCtrl.DashPerformedEventArgs e)
        {
            if (allowedDirection == DashAllowedDirection.Both)
                _done = true;
            else if (allowedDirection == DashAllowedDirection.Front)
            {
                // Front means dashing the way the player faces, such as dashing right while facing
                // right.
                if ((e.direction == DashCtrl.DashDirection.Right && playerCtrl.facingRight) ||
                     (e.direction == DashCtrl.DashDirection.Left && !playerCtrl.facingRight))
                    _done = true;
            }
            else if (allowedDirection == DashAllowedDirection.Back)
            {
                // Back means dashing against the facing, such as dashing left while facing right.
                if ((e.direction == DashCtrl.DashDirection.Left && playerCtrl.facingRight) ||
                     (e.direction == DashCtrl.DashDirection.Right && !playerCtrl.facingRight))
                    _done = true;
            }
            // Stored for every dash, including ones the direction filter rejected.
            storeDirection.Value = e.direction;
        }
    }
}
