/*
 * Tracks whether the player holds the tech button. A press sets TechActive and raises
 * TechPerformed with Started; a release clears it and raises Ended. Refresh clears the flag
 * without raising any event.
 */
using System;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
    public class TechCtrl : PlayerBehaviour, IRefreshable
    {
        public enum TechState
        {
            Started,
            Ended
        }

        public class TechPerformedEventArgs : EventArgs
        {
            public TechState state;
        }

        public event EventHandler<TechPerformedEventArgs> TechPerformed;

        public bool TechActive { get; private set; }

        private void Update()
        {
            // Player 0 reads input source 0, and every other player ID reads source 1.
            if (InputManager.GetInputDown((InputManager.InputSource) (PlayerCtrl.playerID == 0 ? 0 : 1),
                InputManager.InputAction.Tech))
            {
                TechActive = true;
                TechPerformed?.Invoke(this, new TechPerformedEventArgs {state = TechState.Started});
            }

            // Checked after the press, so a press and release in the same frame end with
            // TechActive false and raise both events in that order.
            if (InputManager.GetInputUp((InputManager.InputSource) (PlayerCtrl.playerID == 0 ? 0 : 1),
                InputManager.InputAction.Tech))
            {
                TechActive = false;
                TechPerformed?.Invoke(this, new TechPerformedEventArgs {state = TechState.Ended});
            }
        }

        public void Refresh()
        {
            TechActive = false;
        }
    }
}
