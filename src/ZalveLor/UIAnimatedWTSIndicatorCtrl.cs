/*
 * Adds animator-driven showing and stopping to a world-to-screen indicator and tracks the state in
 * showing.
 */
using UnityEngine;

namespace ZalveLor
{
    public class UIAnimatedWTSIndicatorCtrl : UIWTSIndicatorCtrl
    {
        [Header("Animated STW Settings")]
        public bool showing;

        public bool loop;

        private Animator _animator;

        private const string StartTriggerName = "Start";
        private const string LoopStartTriggerName = "StartLoop";
        private const string WaitStateName = "Wait";

        public virtual void StopShowing()
        {
            showing = false;
        }

        public virtual void StartShowing()
        {
            showing = true;
        }

        public virtual void PlayAnimation(bool forceState = false)
        {
            // The child Animator is looked up again on each call rather than cached.
            _animator = GetComponentInChildren<Animator>();
            // Forcing jumps straight to a state named after the object: an object named Dash with
            // loop set plays "Prompt_Dash_Loop". Otherwise the animator is reset to Wait and
            // started by the Start or StartLoop trigger.
            if (forceState)
                _animator.Play("Prompt_" + name + (loop ? "_Loop" : string.Empty));
            else
            {
                _animator.ResetTrigger(StartTriggerName);

                _animator.Play(WaitStateName);
                _animator.SetTrigger(loop ? LoopStartTriggerName : StartTriggerName);
            }

            showing = true;
        }

        public virtual void StopAnimation()
        {
            _animator = GetComponentInChildren<Animator>();
            // Stopping puts the animator back in the Wait state and clears showing.
            _animator.Play(WaitStateName);
            showing = false;
        }
    }
}
