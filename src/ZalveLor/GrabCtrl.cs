/*
 * Each frame turns the owning player's Grab press and release into GrabPerformed events with state
 * Started or Ended, and mirrors the last one in GrabActive. Nothing is read while the player's
 * input controller is disabled or cannot take input.
 */
using System;
using Rewired;
using UnityEngine;

namespace ZalveLor
{
    public class GrabCtrl : PlayerBehaviour
    {
        public enum GrabState
        {
            Started,
            Ended,
            /// <summary>
            /// Pressed aliases Started, so both names carry the same value.
            /// </summary>
            Pressed = Started
        }

        public class GrabPerformedEventArgs : EventArgs
        {
            public GrabState state;
        }

        public event EventHandler<GrabPerformedEventArgs> GrabPerformed;
        /// <summary>
        /// Only this component sets the flag, so it changes only when input is read.
        /// </summary>
        public bool GrabActive { get; private set; }

        // Update is called once per frame
        private void Update()
        {
            // Before getting input, check if the input manager (script and component) in the player is enabled.
            if (!PlayerCtrl.inputCtrl.enabled) return;
            if (!PlayerCtrl.SpecificInputCtrl.CanGetInput) return;
            bool grabDown = InputManager.GetInputDown(PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.Grab) &&
                            (PlayerCtrl.SpecificInputCtrl.CanGetInput || PlayerCtrl.SpecificInputCtrl.enabled);
            bool grabUp = InputManager.GetInputUp(PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.Grab) &&
                          (PlayerCtrl.SpecificInputCtrl.CanGetInput || PlayerCtrl.SpecificInputCtrl.enabled);
            // A press raises Started even when GrabActive is already true.
            if (grabDown)
            {
                GrabActive = true;
                if (GrabPerformed != null) GrabPerformed(this, new GrabPerformedEventArgs {state = GrabState.Started});
            }

            // A press and a release on the same frame raise Started then Ended and leave
            // GrabActive false.
            if (grabUp)
            {
                GrabActive = false;
                if (GrabPerformed != null) GrabPerformed(this, new GrabPerformedEventArgs {state = GrabState.Ended});
            }
        }
    }
}
