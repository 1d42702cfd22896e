/*
 * Rewrites the x of a stored vector so its sign follows the facing of a reference player, keeping
 * only the magnitude of x. With sameFacing it points the same way as the player, otherwise the
 * opposite way. For example, x of -2 with a right-facing reference becomes 2 with sameFacing and
 * stays -2 without it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class Vector3FacingBased : PlayerStateAction
    {
        public FsmOwnerDefault reference;
        public FsmVector3 value;
        public FsmBool sameFacing;

        private PlayerController _ref;

        public override void Reset()
        {
            sameFacing = true;
        }

        public override void OnEnter()
        {
            // The reference target must carry a PlayerController. The adjusted vector is written
            // back into value, so the FSM variable holds it afterwards.
            _ref = base.Fsm.GetOwnerDefaultTarget(reference).GetComponent<PlayerController>();

            Vector3 val = value.Value;

            if (sameFacing.Value)
            {
                val.x = _ref.facingRight ? Mathf.Abs(val.x) : -Mathf.Abs(val.x);
            }
            else
            {
                val.x = _ref.facingRight ? -Mathf.Abs(val.x) : Mathf.Abs(val.x);
            }

            value.Value = val;

            Finish();
        }

    }
}
