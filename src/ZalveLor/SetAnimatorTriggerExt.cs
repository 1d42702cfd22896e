/*
 * Fires a named trigger on an Animator. The Animator comes from the target GameObject or, with
 * searchChildren, from the target or its children. A missing target or Animator ends the action
 * quietly. In every case the action finishes in the same entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetAnimatorTriggerExt : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Animator))]
        [HutongGames.PlayMaker.Tooltip("The target. An Animator component is required")]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.FsmBool)]
        public FsmBool searchChildren;

        [RequiredField]
        [UIHint(UIHint.AnimatorTrigger)]
        [HutongGames.PlayMaker.Tooltip("The trigger name")]
        public FsmString trigger;

        private Animator _animator;

        public override void Reset()
        {
            gameObject = null;
            trigger = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
            {
                Finish();
                return;
            }
            // GetComponentInChildren also checks the target itself first, so searchChildren only
            // widens the search.
            _animator = searchChildren.Value ? go.GetComponentInChildren<Animator>() : go.GetComponent<Animator>();

            if (_animator == null)
            {
                Finish();
                return;
            }

            SetTrigger();

            Finish();
        }

        /// <summary>
        /// The null check is repeated here so the method does nothing when no Animator is cached.
        /// </summary>
        void SetTrigger()
        {
            if (_animator != null)
            {
                _animator.SetTrigger(trigger.Value);
            }
        }
    }
}
