/*
 * Replaces the target rigidbody's drag with newDrag while the state is active and restores the
 * saved drag on exit. A missing target or rigidbody finishes the action without changing the drag.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetRigidbodyDrag : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public float newDrag;

        private float _oldDrag;
        private GameObject _target;
        private Rigidbody _rb;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target);
            if (_target == null)
            {
                Finish();
                return;
            }

            _rb = _target.GetComponent<Rigidbody>();
            if (_rb == null)
            {
                Finish();
                return;
            }

            _oldDrag = _rb.drag;
            _rb.drag = newDrag;
        }

        public override void OnExit()
        {
            // _rb is null when no rigidbody was found on entry, in which case no drag was changed.
            if (_rb == null)
            {
                Finish();
                return;
            }
            _rb.drag = _oldDrag;
        }
    }
}
