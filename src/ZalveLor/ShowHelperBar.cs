/*
 * Shows or hides the scene's helper bar according to the show flag, on entering the state, on
 * leaving it or both.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class ShowHelperBar : FsmStateAction
    {
        public FsmBool show     = true;
        public FsmBool onEnter  = true;
        public FsmBool onExit   = false;

        private UIHelperBarCtrl m_oHelperBar;

        public override void OnEnter()
        {
            if (onEnter.Value)
            {
                m_oHelperBar = Object.FindObjectOfType<UIHelperBarCtrl>();
                DoShowHelperBar();
            }
        }

        public override void OnExit()
        {
            if (onExit.Value)
            {
                // The bar is looked up again on exit, so the call reaches whichever bar is present
                // then. If there is none, an error is logged and the action finishes without
                // changing anything.
                m_oHelperBar = Object.FindObjectOfType<UIHelperBarCtrl>();
                DoShowHelperBar();
            }
        }

        private void DoShowHelperBar()
        {
            if (m_oHelperBar==null)
            {
                Debug.LogError("No helper bar found in scene, aborting");
                Finish();
                return;
            }

            m_oHelperBar.Show(show.Value);
        }

    }

}
