/*
 * Lets the player jump for a short time after leaving the ground: the GroundChecker's Airborne
 * event opens a window of maxTimeForJump seconds, Grounded closes it early, and while it is open a
 * Jump press sends jumpEvent to the actions FSM unless the player has already jumped.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class CoyoteCounterCtrl : PlayerBehaviour

    {
        public float maxTimeForJump;
        public string jumpEvent;

        private bool _canJump;
        private Coroutine _jumpAllower;
        private GroundChecker _gc;

        void OnEnable()
        {
            // Found under the player each time the component is enabled; OnDisable unsubscribes
            // from that same instance.
            _gc = PlayerCtrl.GetComponentInChildren<GroundChecker>();

            _gc.Airborne += OnAirborne;
            _gc.Grounded += OnGrounded;
        }

        void OnDisable()
        {
            _gc.Airborne -= OnAirborne;
            _gc.Grounded -= OnGrounded;
        }

        void Update()
        {
            if (_canJump && !PlayerCtrl.didJump && PlayerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Jump))
            {
                PlayerCtrl.actionsFsm.SendEvent(jumpEvent);
            }
        }

        private IEnumerator AllowJump()
        {
            _canJump = true;
            yield return new WaitForSeconds(maxTimeForJump);
            _canJump = false;
            _jumpAllower = null;
        }

        private void OnAirborne()
        {
            // A second Airborne restarts the window at its full length.
            if (_jumpAllower != null)
            {
                StopCoroutine(_jumpAllower);
            }

            _jumpAllower = StartCoroutine(AllowJump());
        }

        private void OnGrounded()
        {
            if (_jumpAllower != null)
            {
                StopCoroutine(_jumpAllower);
                _jumpAllower = null;
                _canJump = false;
            }
        }
    }
}
