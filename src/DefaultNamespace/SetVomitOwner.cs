/*
 * When the state is entered, the vomit effect found under the given instance records the target
 * owner's player object as its offender, and the action finishes at once.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

namespace DefaultNamespace {
    public class SetVomitOwner : PlayerStateAction {
        public FsmOwnerDefault targetOwner;
        public FsmGameObject vomitInstance;

        public override void OnEnter() {
            var owner = Fsm.GetOwnerDefaultTarget(targetOwner).GetComponent<PlayerController>();
            var vomit = vomitInstance.Value.GetComponentInChildren<VomitFXCtrl>();

            vomit.offender = owner.gameObject;
            Finish();
        }
    }
}
