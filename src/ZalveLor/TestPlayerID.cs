using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    /// <summary>
    /// TestPlayerID works as an if condition, if the id sent is the same than the one assigned to a player then the success event is called,
    /// else the fail event is fired.
    /// </summary>
    public class TestPlayerID : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmInt id;

        public FsmEvent success;
        public FsmEvent fail;

        private PlayerController _target;

        /// <summary>
        /// target must resolve to an object with a PlayerController. Exactly one of success or fail
        /// is sent on entering the state.
        /// </summary>
        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            Fsm.Event(id.Value == _target.playerID ? success : fail);
        }
    }
}
