/*
 * Once on enter, disables every Projector component under the target player's object and finishes.
 * Nothing here enables them again. If the target has no PlayerController, it logs an error and
 * finishes without changes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class DisableShadow : PlayerStateAction
    {

        public FsmOwnerDefault target;

        private PlayerController _target;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            if (_target == null)
            {
                Debug.LogError(LogTag + "Target is not a PlayerController");
                Finish();
                return;
            }
            Projector[] shadows = _target.gameObject.GetComponentsInChildren<Projector>();
            foreach (Projector shadow in shadows)
            {
                shadow.enabled = false;
            }
            Finish();
        }
    }
}
