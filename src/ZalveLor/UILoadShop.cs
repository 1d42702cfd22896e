/*
 * Loads the shop through the scene's UIManager on entering the state and unloads it on exit. The
 * load and unloadOnExit flags switch each step off separately, and nothing happens without a
 * manager.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class UILoadShop : FsmStateAction
    {
        public FsmBool load = true;
        public FsmBool unloadOnExit = true;

        private ZenroNix.UI.UIManager _uiMgr;

        public override void OnEnter()
        {
            _uiMgr = Object.FindObjectOfType<ZenroNix.UI.UIManager>();
            if (_uiMgr && load.Value) { _uiMgr.LoadShop(true); }
        }

        public override void OnExit()
        {
            if (unloadOnExit.Value && _uiMgr) { _uiMgr.LoadShop(false); }

        }

    }

}
