/*
 * While the state runs, sets Unity's time scale and optionally the physics step, and tells
 * SlowMotionManager that another script is managing time. Old values are saved in OnEnter and put
 * back in OnExit only when resetOnExit is set. Nothing changes at all when the scene has no
 * SlowMotionManager.
 */
using HutongGames.PlayMaker;

using UnityEngine;

namespace ZalveLor
{
    public class SetTimeScale : FsmStateAction
    {
        public FsmFloat timeScale;
        public FsmBool setFixedTimeScale;
        public FsmFloat fixedTimeScale;
        public FsmBool resetOnExit;

        private SlowMotionManager _slowMotion;

        /// <summary>
        /// Defaults used only if OnExit restores without a prior save. They are overwritten in
        /// OnEnter whenever a manager is found.
        /// </summary>
        private float _oldTimeScale = 1f;
        private float _oldFixedDeltaTime = 0.02f;

        public override void OnEnter()
        {
            _slowMotion = Object.FindObjectOfType<SlowMotionManager>();
            if (_slowMotion)
            {
                _slowMotion.SetManagedByOtherScript(true);

                _oldTimeScale = Time.timeScale;
                Time.timeScale = timeScale.Value;

                if (setFixedTimeScale.Value)
                {
                    _oldFixedDeltaTime = Time.fixedDeltaTime;
                    // The physics step is scaled from a fixed default, not from the current value.
                    // For example, fixedTimeScale 0.5 gives half of
                    // Utilities.DEFAULT_FIXED_DELTA_TIME.
                    Time.fixedDeltaTime = Utilities.DEFAULT_FIXED_DELTA_TIME * fixedTimeScale.Value;
                }
            }
        }

        public override void OnExit()
        {
            if (resetOnExit.Value && _slowMotion)
            {
                Time.timeScale = _oldTimeScale;
                if (setFixedTimeScale.Value)
                {
                    Time.fixedDeltaTime = _oldFixedDeltaTime;
                }
            }
            // Control goes back to SlowMotionManager whether or not the old values were restored.
            if (_slowMotion)
            {
                _slowMotion.SetManagedByOtherScript(false);
            }
        }



    }

}
