/*
 * On entry, sets immortal on the PlayerController of the chosen owner-default object, and clears
 * it on exit only when resetOnExit is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class MakePlayerImmortal : FsmStateAction
    {
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault target;
        public FsmBool resetOnExit;

        /// <summary>
        /// Cached in OnEnter so that OnExit clears the same controller.
        /// </summary>
        private PlayerController _target;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            _target.immortal = true;
        }

        public override void OnExit()
        {
            if (resetOnExit.Value) { _target.immortal = false; }
        }
    }
} // namespace ZalveLor
