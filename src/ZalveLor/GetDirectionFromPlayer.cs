/*
 * On entering, stores the vector from the target object (the owner by default) to otherPoint. The
 * action does not call Finish.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class GetDirectionFromPlayer : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmVector3 otherPoint;
        public FsmVector3 result;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(target);

            this.result.Value = otherPoint.Value - go.transform.position;
        }
    }
}
