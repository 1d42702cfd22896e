/*
 * On entering its state, finishes at once without reading target, alwaysUnhittable or resetOnExit
 * and without changing the player. Its OnExit does nothing.
 */
using HutongGames.PlayMaker;
using ZalveLor;
using UnityEngine;

namespace ZalveLor 
{
    public class PlayerSetAlwaysUnhittable : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmBool alwaysUnhittable;
        public FsmBool resetOnExit;
        
        private PlayerController _target;
        private bool _oldValue;

        public PlayerSetAlwaysUnhittable()
        {
        }

        public override void OnEnter()
        {
            Finish ();
        }

        public override void OnExit()
        {
        }
    }
}
