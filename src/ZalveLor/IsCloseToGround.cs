/*
 * Sends closeToGround or farFromGround based on the first CloseToGroundListener on the player or
 * its children, and finishes silently when none exists.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class IsCloseToGround : PlayerStateAction
    {
        public FsmEvent closeToGround;
        public FsmEvent farFromGround;

        private CloseToGroundListener _l;

        public override void OnEnter()
        {
            _l = playerCtrl.GetComponentInChildren<CloseToGroundListener>();

            if (_l == null)
            {
                Finish();
                return;
            }

            Fsm.Event(_l.CloseToGround ? closeToGround : farFromGround);
        }
    }
}
