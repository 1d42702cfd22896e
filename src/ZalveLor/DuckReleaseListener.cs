/*
 * Every frame, sends duckReleaseEvent while the vertical input is above verticalThreshold; it
 * never finishes, so the event repeats on each frame the condition holds.
 */
using System.Timers;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class DuckReleaseListener : PlayerStateAction
    {
        public FsmFloat verticalThreshold;
        public FsmEvent duckReleaseEvent;

        public override void OnUpdate()
        {
            var verticalAxis = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveVertical);
            if (verticalAxis > verticalThreshold.Value)
            {
                Fsm.Event(duckReleaseEvent);
            }
        }
    }
}
