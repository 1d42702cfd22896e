/*
 * On entry, asks the UIManager to load the main menu unless load is off or PreventPauseMenuLoading
 * is set. On exit, asks it to unload the menu when unloadOnExit is on.
 */
using HutongGames.PlayMaker;

using UnityEngine;

namespace ZalveLor
{
    public class UILoadPauseMenu : FsmStateAction
    {
        public FsmBool load = true;
        public FsmBool unloadOnExit = true;

        private ZenroNix.UI.UIManager _uiMgr;

        public override void OnEnter()
        {
            _uiMgr = Object.FindObjectOfType<ZenroNix.UI.UIManager>();
            if (_uiMgr && load.Value && !_uiMgr.PreventPauseMenuLoading) { _uiMgr.TryLoadMainMenu(true); }
        }

        public override void OnExit()
        {
            // The unload call does not check PreventPauseMenuLoading or load, so it runs even when
            // loading was skipped on entry.
            if (unloadOnExit.Value && _uiMgr) { _uiMgr.TryLoadMainMenu(false); }

        }

    }
}
