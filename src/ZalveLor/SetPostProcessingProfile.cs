/*
 * Applies a post-processing profile through the scene's PostProcessingManager on entry and can
 * reset it on exit. The manager is looked up on every entry; if none is found, nothing happens on
 * entry or exit.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace ZalveLor
{
    public class SetPostProcessingProfile : FsmStateAction
    {
        public PostProcessingProfile profile;
        public FsmBool resetOnExit;
        public FsmBool onlyResetCurrentProfile;

        private PostProcessingManager _ppManager;

        public override void OnEnter()
        {
            _ppManager = UnityEngine.Object.FindObjectOfType<PostProcessingManager>();

            if (_ppManager)
            {
                // The reset option takes precedence: when it is set, the profile field is ignored.
                // A missing profile leaves the current one in place.
                if (onlyResetCurrentProfile.Value)
                {
                    _ppManager.ResetProfile();
                }
                else if (profile)
                {
                    _ppManager.SetProfile(profile);
                }
            }
        }

        public override void OnExit()
        {
            // Unity's bool test on the manager is false for a destroyed object as well as for
            // null.
            if (resetOnExit.Value && _ppManager)
            {
                _ppManager.ResetProfile();
            }
        }
    }
}
