/*
 * Clears every position and rotation constraint on the first Rigidbody found on the target or its
 * children; the owner is used when target is left as default.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ResetRigidbodyConstraints : PlayerStateAction
    {
        [HutongGames.PlayMaker.CheckForComponent(typeof(Rigidbody))]
        public HutongGames.PlayMaker.FsmOwnerDefault target;

        private GameObject _target;
        private Rigidbody _rb;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target);
            _rb = _target.GetComponentInChildren<Rigidbody>();
            _rb.constraints = RigidbodyConstraints.None;
        }

    }
}
