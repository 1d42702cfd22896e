// Stand-in for MonsterLove.StateMachine.StateMapping (MonsterLove StateMachine): one state and the owner's Enter/Exit/Update methods bound to it (src's IStateMachine.CurrentStateMap).
using System;

namespace MonsterLove.StateMachine
{
    public class StateMapping
    {
        public object state;
        public Action EnterCall;
        public Action ExitCall;
        public Action UpdateCall;

        public StateMapping(object state)
        {
            this.state = state;
        }
    }
}
