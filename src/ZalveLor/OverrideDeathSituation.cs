/*
 * Copies doOverride into the target player's overridingDeathSituation flag and finishes. A missing
 * target object or PlayerController makes it finish without changing anything.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor 
{
    public class OverrideDeathSituation : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmBool doOverride;

        private PlayerController _p;

        public OverrideDeathSituation()
        {
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(target);
            if (go == null) {
                Finish ();
                return;
            }

            _p = go.GetComponent<PlayerController>();
            if (_p == null) {
                Finish ();
                return;
            }

            // The value is read once on entry. Later changes to doOverride have no effect until
            // the state is entered again.
            _p.overridingDeathSituation = doOverride.Value;

            Finish ();
        }
    }
}
