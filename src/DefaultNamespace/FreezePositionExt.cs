/*
 * On entering its state, calls FreezePosition with the same axis flags, delay, duration and
 * velocity flag on the owner's PlayerController and on the PlayerController of each GameObject in
 * otherTargets. Null entries and objects without a controller are skipped. Reset clears only the
 * axis flags.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace DefaultNamespace
{
    public class FreezePositionExt:PlayerStateAction
    {
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault target;
        [ArrayEditor(VariableType.GameObject)]
        public FsmArray otherTargets;

        public FsmBool x, y, z;
        public FsmFloat delay, duration;
        public FsmBool rememberVelocity;

        private PlayerController _target;

        public override void Reset()
        {
            x = false;
            y = false;
            z = false;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(target);
            // Cleared first, so a target missing on this entry is never served from an earlier
            // run.
            _target = null;

            if (go != null)
            {
                _target = go.GetComponent<PlayerController>();
            }

            if (_target != null)
                _target.FreezePosition(x.Value, y.Value, z.Value, delay.Value, duration.Value, rememberVelocity.Value);

            if (otherTargets != null)
            {
                // Cast passes null entries through, which is why the loop checks each object.
                var objs = otherTargets.Values.Cast<GameObject>();
                foreach (var obj in objs)
                {
                    if (obj == null) continue;
                    var ct = obj.GetComponent<PlayerController>();
                    if (ct == null) continue;
                    ct.FreezePosition(x.Value, y.Value, z.Value, delay.Value, duration.Value, rememberVelocity.Value);
                }
            }
        }
    }
}
