/*
 * Dismisses the message box when either player releases Kick. It fires a Stop animation trigger
 * named after Type, unpauses the game through MenuManager if one is set, and one second later
 * returns the object to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using ZalveLor;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    public class MessageBoxCtrl : MonoBehaviour
    {
        public Text content;

        public MessageBoxType Type { get; set; }

        public MenuManager MenuManager { get; set; }

        private Animator _animator;

        private void Start()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            bool btnKickP1Up = InputManager.GetInputUp(InputManager.InputSource.Player1, InputManager.InputAction.Kick);
            bool btnKickP2Up = InputManager.GetInputUp(InputManager.InputSource.Player2, InputManager.InputAction.Kick);

            if (btnKickP1Up || btnKickP2Up)
            {
                // Each frame with a Kick release starts another Dismiss, because nothing stops
                // Update during the one-second wait.
                StartCoroutine(Dismiss());
            }
        }

        private IEnumerator Dismiss()
        {
            // The trigger name is "Stop" followed by the Type value's name. A Type named X gives
            // the trigger StopX.
            string animTrigger = "Stop" + Type;
            _animator.SetTrigger(animTrigger);

            if (this.MenuManager != null) this.MenuManager.PauseGame(false, false);

            yield return new WaitForSeconds(1.0f);
            PoolManager.release(gameObject, "Everything");
        }
    }
}
