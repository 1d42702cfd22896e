/*
 * After the player's facing changes, watches for up to maxTurningFrames frames for a tech press
 * with nonzero horizontal input, and flips the facing if one is seen. The facing-change handler is
 * subscribed only while this component is enabled; it records the time and restarts the check.
 * With onlyIfGrounded, changes made while airborne are ignored.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class TurnCtrl : PlayerBehaviour
    {
        public float maxTurningFrames;
        public bool onlyIfGrounded;

        private float _turnTime;
        private Coroutine _turnChecker;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so new components
        /// default to grounded-only turns.
        /// </summary>
        private void Reset()
        {
            onlyIfGrounded = true;
        }

        private void OnEnable()
        {
            PlayerCtrl.FacingChanged += OnPlayerFacingChanged;
        }

        private void OnDisable()
        {
            PlayerCtrl.FacingChanged -= OnPlayerFacingChanged;
        }

        private void OnPlayerFacingChanged(object sender, EventArgs e)
        {
            if (onlyIfGrounded && !PlayerCtrl.grounded)
            {
                return;
            }
            
            _turnTime = Utilities.GetCurrentGameTime();
            // A new facing change replaces any running check, so the window starts over.
            if (_turnChecker != null)
            {
                StopCoroutine(_turnChecker);
                _turnChecker = null;
            }

            _turnChecker = StartCoroutine(CheckTechPressed());
        }

        private IEnumerator CheckTechPressed()
        {
            // This first check runs in the same frame as the facing change, before any yield.
            var hor = PlayerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
            if (PlayerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Tech))
            {
                // Any nonzero horizontal value counts. Zero means no flip.
                if (hor > 0 || hor < 0)
                {
                    PlayerCtrl.FlipFacing();
                    _turnChecker = null;
                    yield break;
                }
            }
            
            var framesPassed = 0;
            
            // Because the test is <=, the loop can run maxTurningFrames + 1 times. For example, 5
            // gives six iterations: the first in the same frame as the initial check, then one per
            // frame.
            while (framesPassed <= maxTurningFrames)
            {
                var h = PlayerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
                if (PlayerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Tech))
                {
                    if (h > 0 || h < 0)
                    {
                        PlayerCtrl.FlipFacing();
                        _turnChecker = null;
                        yield break;
                    }
                }
                framesPassed++;
                
                yield return null;
            }
            
            _turnChecker = null;
        }
    }
}
