/*
 * While the state is active, sets enableFacing to false on the target PlayerController. On exit it
 * sets it to true, not back to its previous value.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class DisableFacing : PlayerStateAction
    {

        public FsmOwnerDefault target;

        private PlayerController _target;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            _target.enableFacing = false;
        }

        public override void OnExit()
        {
            _target.enableFacing = true;
        }
    }
}
