/*
 * Switches the target to a looping animation at the given speed. If that animation is already
 * playing, it finishes without restarting it. An empty name is logged and skipped. After a
 * successful switch, the action stays active and does not finish on its own.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class PlayIdleAnimation : PlayerStateAction
    {
        [CheckForComponent(typeof(PlayerController))] 
        public FsmOwnerDefault target;
        public FsmString name;
        public FsmFloat speed;

        private PlayerController _target;

        public override void Reset()
        {
            name = null;
            speed = 1.0f;
        }

        public override void OnEnter()
        {
            if (string.IsNullOrEmpty(name.Value)) {
                Debug.LogError(LogTag + "Animation had an empty name, skipping");
                Finish();
                return;
            }

            var go = Fsm.GetOwnerDefaultTarget(target);
            _target = go.GetComponent<PlayerController>();

            // Skipping the set when the name already matches keeps the current loop playing
            // instead of restarting it from the start.
            if (_target.AnimationCtrl.GetCurrentAnimationName() == name.Value)
            {
                Finish();
                return;
            }
            
            try {
                // The animation loops over its whole range, 0 to 1, with neither time taken as
                // absolute.
                _target.AnimationCtrl.setAnimation (name.Value, true, 0, 1, false, false);
            } catch (ArgumentException e) {
                Debug.LogError (LogTag + "Animation not found: " + e.StackTrace);
                Finish ();
            }

            _target.AnimationCtrl.timeScale = speed.Value;
        }
    }
}
