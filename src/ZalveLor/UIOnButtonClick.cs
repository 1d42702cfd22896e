/*
 * Sends eventOnClick whenever a UI Button, found by game object name on entry, is clicked while
 * the state is active.
 */
using HutongGames.PlayMaker;
using UnityEngine.UI;
using UnityEngine;

namespace ZalveLor
{
    public class UIOnButtonClick : FsmStateAction
    {
        public FsmString buttonObjectName;
        public FsmEvent eventOnClick;

        private Button _button;

        public override void OnEnter()
        {
            // GameObject.Find returns only active objects. If neither the object nor its Button is
            // found, nothing is hooked up and the event can never fire.
            GameObject obj = GameObject.Find(buttonObjectName.Value);
            if (obj != null)
            {
                _button = obj.GetComponent<Button>();

                if (_button != null)
                {
                    _button.onClick.AddListener(OnButtonClick);
                }
            }
        }

        public override void OnExit()
        {
            if (_button != null)
            {
                // Removing the listener here means clicks after leaving the state are not
                // forwarded.
                _button.onClick.RemoveListener(OnButtonClick);
            }
        }

        private void OnButtonClick()
        {
            if (eventOnClick != null)
            {
                Fsm.Event(eventOnClick);
            }
        }

    }
}
