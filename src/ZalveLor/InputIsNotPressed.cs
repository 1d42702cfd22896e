/*
 * On entry, sends targetEvent when the action's input reads zero, judged as a magnitude below
 * float.Epsilon; otherwise it does nothing.
 */
using System;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class InputIsNotPressed : PlayerStateAction
    {
        public InputManager.InputAction action;
        public FsmEvent targetEvent;
        
        public override void OnEnter()
        {
            if (System.Math.Abs(
                InputManager.GetInput(
                    playerCtrl.SpecificInputCtrl.inputSource, action
                )
                ) < float.Epsilon)
            {
                Fsm.Event(targetEvent);
            }
        }
    }
}
