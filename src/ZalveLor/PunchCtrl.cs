/*
 * Polls Player1's punch button each frame and raises Punch, with empty args, on the frame it is
 * pressed, but only when something has subscribed.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    public class PunchCtrl : PlayerBehaviour
    {
        public event EventHandler<PunchEventArgs> Punch;

        public class PunchEventArgs : EventArgs
        {
        }

        void Update()
        {
            var punch = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Punch);

            if (punch && Punch != null)
            {
                Punch(this, new PunchEventArgs());
            }
        }
    }
}
