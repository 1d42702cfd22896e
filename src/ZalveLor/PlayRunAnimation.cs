/*
 * Plays a looping run animation. On each update it switches between that animation and
 * zeroVelocityName, depending on whether the player's rigidbody x speed is under
 * XVelocityThreshold. The flags _belowAnimSet and _aboveAnimSet record which animation was last
 * set, so each change calls setAnimation once rather than every frame. On entry the run animation
 * is started and marked as set.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class PlayRunAnimation : PlayerStateAction
    {
        [CheckForComponent(typeof(PlayerController))] 
        public FsmOwnerDefault target;
        public FsmString name;
        public FsmString zeroVelocityName;
        public FsmFloat XVelocityThreshold;
        public FsmFloat speed;

        private PlayerController _target;
        private bool _underThreshold;

        private bool _belowAnimSet;
        private bool _aboveAnimSet = true;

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
            // These flags match the run animation started below, so the first update only switches
            // if the player is already slow.
            _belowAnimSet = false;
            _aboveAnimSet = true;

            try {
                _target.AnimationCtrl.setAnimation (name.Value, true, 0, 1, false, false);
            } catch (ArgumentException e) {
                Debug.LogError (LogTag + "Animation not found: " + e.StackTrace);
                Finish ();
            }

            _target.AnimationCtrl.timeScale = speed.Value;
        }

        public override void OnUpdate()
        {
            // With a threshold of 0.5, an x velocity of -0.3 gives |−0.3| < 0.5 and selects
            // zeroVelocityName. An x velocity of 2 keeps the run animation.
            if (IsBelowVelocityTreshold())
            {
                if (!_belowAnimSet)
                {
                    // The flags flip before the try, so a missing animation is reported once and
                    // not retried every frame.
                    _belowAnimSet = true;
                    _aboveAnimSet = false;
                    try
                    {
                        _target.AnimationCtrl.setAnimation(zeroVelocityName.Value, true, 0, 1, false, false);
                    }
                    catch (ArgumentException e)
                    {
                        Debug.LogError(LogTag + "Animation not found: " + e.StackTrace);
                        Finish();
                    }
                }
            }
            else
            {
                if (!_aboveAnimSet)
                {
                    _aboveAnimSet = true;
                    _belowAnimSet = false;
                    try
                    {
                        _target.AnimationCtrl.setAnimation(name.Value, true, 0, 1, false, false);
                    }
                    catch (ArgumentException e)
                    {
                        Debug.LogError(LogTag + "Animation not found: " + e.StackTrace);
                        Finish();
                    }
                }
            }
        }

        string GetCurrentAnimationName()
        {
            return _underThreshold ? name.Value : zeroVelocityName.Value;
        }

        bool IsBelowVelocityTreshold()
        {
            // Without a controller or rigidbody, the player counts as moving, so the run animation
            // stays.
            if (playerCtrl != null && playerCtrl.rigidbody != null)
            {
                return Mathf.Abs(playerCtrl.rigidbody.velocity.x) < XVelocityThreshold.Value;
            }
            
            return false;
        }
    }
}
