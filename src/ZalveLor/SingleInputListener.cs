/*
 * Exposes the abstract settings of BaseSingleInputListener as inspector fields, with each
 * overridden property returning its field or that FSM variable's Value. Reset first calls the base
 * Reset, then sets a Down input, a 0 to 1 time window, no wait for the animation end, and an exit
 * time of 1.
 */
using System;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Input")]
    public class SingleInputListener : BaseSingleInputListener
    {
        public InputManager.InputAction _input;
        public InputEntry.Type _inputType;
        public FsmFloat _fromTime;
        public FsmFloat _toTime;
        public FsmEvent  _inputEvent;
        public FsmBool _waitAnimationEnd;
        public FsmFloat _exitTime;

        public override void Reset()
        {
            base.Reset();
            _inputType = InputEntry.Type.Down;
            _fromTime = 0;
            _toTime = 1f;
            _waitAnimationEnd = false;
            _exitTime = 1f;
        }

        public override InputManager.InputAction input { get { return _input; } }
        public override InputEntry.Type inputType { get {return _inputType;} }
        public override float fromTime { get { return _fromTime.Value; }}
        public override float toTime { get { return _toTime.Value; } }
        public override FsmEvent inputEvent { get { return _inputEvent; } }
        public override bool waitAnimationEnd { get { return _waitAnimationEnd.Value; } }
        public override float exitTime { get { return _exitTime.Value; } }
    }
}
