/*
 * On entering the state, releases the target GameObject to PoolManager with "Everything". It first
 * calls Die on the target's PlayerController when killIfCharacter is set and one exists.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class PoolRelease:FsmStateAction
    {
        public FsmOwnerDefault target;
        public FsmBool killIfCharacter;

        private GameObject _target;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target);
            var actor = _target.GetComponent<PlayerController>();

            if (killIfCharacter.Value && actor != null)
            {
                actor.Die();
            }

            PoolManager.release(_target, "Everything");
        }
    }
}
