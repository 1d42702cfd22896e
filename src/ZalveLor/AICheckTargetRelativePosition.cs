/*
 * On entry, sends eventIfRight when the relativeTo object lies at a greater x than targetPlayer
 * and eventIfLeft otherwise, so an equal x counts as left.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

namespace ZalveLor {
    public class AICheckTargetRelativePosition : AIPlayerStateAction {
    	// ===========================================
        public FsmOwnerDefault relativeTo;
        public FsmEvent eventIfRight;
        public FsmEvent eventIfLeft;
        private GameObject _relativeTo;

        // ===========================================
        public override void OnEnter() {
            _relativeTo = Fsm.GetOwnerDefaultTarget(relativeTo);
            Fsm.Event(_relativeTo.transform.position.x > targetPlayer.transform.position.x ? eventIfRight : eventIfLeft);
        }
    }
}
