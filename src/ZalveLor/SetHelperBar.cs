/*
 * Applies a UIHelperBarPreset to the scene's helper bar on entering the state, on leaving it or
 * both, according to onEnter and onExit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetHelperBar : FsmStateAction
    {
        public UIHelperBarPreset preset;
        public FsmBool onEnter   = true;
        public FsmBool onExit    = false;

        private UIHelperBarCtrl _helperBar;

        public override void OnEnter()
        {
            if (onEnter.Value)
            {
                // The bar is looked up each time it is needed rather than kept from entry, so the
                // exit pass uses whichever bar exists at that moment.
                _helperBar = Object.FindObjectOfType<UIHelperBarCtrl>();
                DoSetHelperBar();
            }
        }

        public override void OnExit()
        {
            if (onExit.Value)
            {
                _helperBar = Object.FindObjectOfType<UIHelperBarCtrl>();
                DoSetHelperBar();
            }
        }

        private void DoSetHelperBar()
        {
            // A missing preset or a missing bar logs an error and finishes the action without
            // applying anything.
            if (preset==null)
            {
                Debug.LogError("Preset is null, aborting");
                Finish();
                return;
            }

            if (_helperBar==null)
            {
                Debug.LogError("No helper bar found in scene, aborting");
                Finish();
                return;
            }

            _helperBar.ApplyPreset(preset);
        }
    }

}
