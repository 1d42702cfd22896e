/*
 * Shifts the owner target and a list of extra objects by per-axis amounts in local or world space,
 * completing within a single call.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Transform")]
    public class IncreaseObjectPosition : PlayerStateAction
    {
        public FsmOwnerDefault target;
        [ArrayEditor(VariableType.GameObject)]
        public FsmArray otherTargets;
        public FsmFloat X;
        public FsmFloat Y;
        public FsmFloat Z;
        public Space space;


        private GameObject _target;

        public override void Reset()
        {
            space = Space.Self;
        }

        /// <summary>
        /// Moves the owner target and every extra target by the given values, then finishes in the same
        /// frame.
        /// </summary>
        public override void OnEnter()
        {
            // A missing owner target is skipped without logging, unlike null extra targets.
            _target = Fsm.GetOwnerDefaultTarget(target);

            if (_target != null)
            {
                SetPosition(_target);
            }

            // Cast treats each array value as a GameObject, so empty entries reach SetPosition as
            // null and are only logged.
            foreach (var o in otherTargets.Values.Cast<GameObject>())
            {
                SetPosition(o);
            }
            
            Finish();
        }

        private void SetPosition(GameObject o)
        {
            if (o == null)
            {
                Debug.Log(LogTag + "An object was null");
                return;
            }

            // Axes set to None keep their current value; the others are increased by the given
            // values.
            var position = space == Space.World ? o.transform.position : o.transform.localPosition;

            // For example, a local position of (1, 0, 2) with X 0.5, Y None and Z -1 becomes (1.5,
            // 0, 1).
            if (!X.IsNone)
            {
                position.x += X.Value;
            }
            
            if (!Y.IsNone)
            {
                position.y += Y.Value;
            }
            
            if (!Z.IsNone)
            {
                position.z += Z.Value;
            }
        
            // Written back in the space it was read from.
            if (space == Space.World)
            {
                o.transform.position = position;
            }
            else
            {
                o.transform.localPosition = position;
            }
        }
    }
}
