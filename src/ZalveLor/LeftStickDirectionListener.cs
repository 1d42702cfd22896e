/*
 * Maps the left stick to front, back, up or down events. It checks once on entry and, when
 * everyFrame is set, on each update after that.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace ZalveLor
{
    public class LeftStickDirectionListener : PlayerStateAction
    {
        public FsmEvent frontEvent;
        public FsmEvent backEvent;
        public FsmEvent upEvent;
        public FsmEvent downEvent;
        
        public bool everyFrame;

        public override void OnEnter()
        {
            CheckInput();
            if (!everyFrame)
            {
                // Without everyFrame the action finishes after this single check, so OnUpdate does
                // not run.
                Finish();
            }
        }

        public override void OnUpdate()
        {
            CheckInput();
        }

        private void CheckInput()
        {
            float moveHor = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
            float moveVert = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveVertical);
            float threshold = 0.3f;

            // Both axes below 0.3 in magnitude means no event. An axis exactly at 0.3 passes this
            // check but matches no branch below.
            if (Mathf.Abs(moveHor) < threshold && Mathf.Abs(moveVert) < threshold) { return; }

            // Horizontal wins over vertical, and front or back depends on facing; facing left with
            // moveHor -0.5 sends frontEvent.
            if (moveHor > threshold)
            {
                var eventFace = playerCtrl.facingRight ? frontEvent : backEvent;
                Fsm.Event(eventFace);
            }
            else if (moveHor < -threshold)
            {
                var eventFace = playerCtrl.facingRight ? backEvent : frontEvent;
                Fsm.Event(eventFace);
            }
            else if (moveVert > threshold)
            {
                Fsm.Event(upEvent);
            }
            else if (moveVert < -threshold)
            {
                Fsm.Event(downEvent);
            }
        }
    }
} // namespace ZalveLor
