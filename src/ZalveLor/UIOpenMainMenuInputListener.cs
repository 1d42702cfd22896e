/*
 * Polls the Pause action on entry and every frame after it, and sends inputEvent when Pause is
 * pressed and the UIManager allows the pause menu.
 */
using HutongGames.PlayMaker;
using ZenroNix.UI;

using UnityEngine;

namespace ZalveLor
{
    public class UIOpenMainMenuInputListener : FsmStateAction
    {
        public FsmEvent inputEvent;

        private ZenroNix.UI.UIManager _uiMgr;

        public override void OnEnter()
        {
            _uiMgr = Object.FindObjectOfType<ZenroNix.UI.UIManager>();
            CheckInput();
        }

        public override void OnUpdate()
        {
            CheckInput();
        }

        private void CheckInput()
        {
            // Without a UIManager the error is logged on every call, which means on every frame
            // while the state is active.
            if (_uiMgr!=null)
            {
                if (InputManager.GetInputDown(InputManager.InputAction.Pause))
                {
                    // A blocked press only produces a warning and is not remembered, so Pause must
                    // be pressed again once loading is allowed.
                    if (_uiMgr.PreventPauseMenuLoading)
                    {
                        Debug.LogWarning("Pause menu was requested but PreventPauseMenuLoading was true.");
                    }
                    else
                    {
                        Fsm.Event(inputEvent);
                    }
                }
            }
            else
            {
                Debug.LogError("UI Manager was not available, cannot open pause menu.");
            }
        }
    }
}
