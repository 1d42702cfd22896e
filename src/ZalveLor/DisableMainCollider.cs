/*
 * Disables the target PlayerController's non-trigger collider while the state is active and
 * re-enables it on exit.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using System.Linq;

namespace ZalveLor
{
    public class DisableMainCollider : PlayerStateAction
    {
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault target;
        
        private Collider _mainCollider;
        
        private PlayerController _target;
        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            // SingleOrDefault throws if there are two or more non-trigger colliders; if there are
            // none it yields null, which leads to the exception below.
            _mainCollider = _target.GetComponents<Collider>().SingleOrDefault(c => !c.isTrigger);
            if (_mainCollider == null)
            {
                throw new Exception("Player " + playerCtrl.gameObject.name + " does not have a main collider" );
            }

            _mainCollider.enabled = false;
        }

        public override void OnExit()
        {
            _mainCollider.enabled = true;
        }
    }
}
