/*
 * Marks a point with a TargetPosition for ApproachTargetsCtrl, drawn as a magenta sphere when
 * selected.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ApproachTargetCtrl : BaseBehaviour
    {
        public TargetPosition position;

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(transform.position, 0.1f);
        }
    }
}
