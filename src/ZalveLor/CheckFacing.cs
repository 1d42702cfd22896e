/*
 * On enter, fires eventFacingRight or eventFacingLeft from the target player's facingRight. If the
 * target object is missing or has no PlayerController, it logs and fires fallbackEvent instead;
 * the action never calls Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class CheckFacing : PlayerStateAction
    {

        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault target;
        public FsmEvent eventFacingRight;
        public FsmEvent eventFacingLeft;
        /// <summary>
        /// Fired instead of a facing event when the target cannot be resolved to a
        /// PlayerController.
        /// </summary>
        public FsmEvent fallbackEvent;
        private PlayerController _target;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(target);

            if (go == null)
            {
                Debug.Log(LogTag + "ERROR: target was null");
                Fsm.Event(fallbackEvent);
                return;
            }
            _target = go.GetComponent<PlayerController>();
            if (_target == null)
            {
                Debug.Log(LogTag + "ERROR: target had no playercontroller");
                Fsm.Event(fallbackEvent);
                return;
            }
            Fsm.Event(_target.facingRight ? eventFacingRight : eventFacingLeft);
        }
    }
}
