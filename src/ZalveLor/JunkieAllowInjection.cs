/*
 * Clears the JunkieCtrl's preventInjection flag while the state is active and sets it again on
 * exit. A character without a JunkieCtrl is logged and the action finishes, leaving the flag as it
 * was.
 */
using ZalveLor.CharacterSpecific;
using UnityEngine;

namespace ZalveLor
{
    public class JunkieAllowInjection : PlayerStateAction
    {
        private JunkieCtrl _ctrl;
        public override void OnEnter()
        {
            _ctrl = playerCtrl.GetComponent<JunkieCtrl>();
            if (_ctrl == null)
            {
                Debug.Log(LogTag + "This character is not junkie.");
                Finish();
                return;
            }
            _ctrl.preventInjection = false;
        }

        public override void OnExit()
        {
            if (_ctrl == null)
            {
                Finish();
                return;
            }
            _ctrl.preventInjection = true;
        }
    }
}
