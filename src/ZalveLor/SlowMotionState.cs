using HutongGames.PlayMaker;
using UnityEngine.PostProcessing;
using UnityEngine;
using System.Collections;

namespace ZalveLor
{
    /// <summary>
    /// Enables the SlowMotionManager, which slows part of the time for a few seconds, depending on the parameters sent.
    /// </summary>
    public class SlowMotionState : PlayerStateAction
    {
        /// <summary>
        /// Check this to use default SlowMotionManager parameters
        /// which you can directly tweak in the component
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("Check this to use default SlowMotionManager parameterswhich you can directly tweak in the component")]
        public FsmBool useDefaults;

        /// <summary>
        /// If this option is checked the slow motion will stop automatically after <duration> seconds.
        /// If not, duration will be ignored and it must be stopped when desired using the action
        /// SlowMotionDisable
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("If this option is checked the slow motion will stop automatically after <duration> seconds. If not, duration will be ignored and it must be stopped when desired using the action SlowMotionDisable")]
        public FsmBool autoStop;

        /// <summary>
        /// If slow motion is already occurring and this value is checked, then this action won't do anything.
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("If slow motion is already occurring and this value is checked, then this action won't do anything.")]
        public FsmFloat duration;

        private TimeManager _tm;
        private SlowMotionManager _smm;

        public FsmFloat slowDownFactor = 0.5f;
        public FsmFloat delay = 0f;

        public FsmBool useInMultiplayer = false;

        private StoryManager _storyManager;

        /// <summary>
        /// Init runs only when allowed. If it did not run, _smm stays null and OnExit skips
        /// Disable.
        /// </summary>
        public override void OnEnter()
        {
            _storyManager = GameObject.FindObjectOfType<StoryManager>();
            if (Allowed())
            {
                Init();
                PerformSlowMotion();
            }
        }

        /// <summary>
        /// Disable is called on every exit, so leaving the state early also ends a slow motion that
        /// has not started yet or is still running.
        /// </summary>
        public override void OnExit()
        {
            if (_smm != null)
            {
                _smm.Disable();
            }
        }

        public override void Reset()
        {
            useDefaults = false;
            autoStop = true;
            duration = 1f;
            slowDownFactor = 0.5f;
            delay = 0f;
            useInMultiplayer = false;
        }

        private void Init()
        {
            _tm = Object.FindObjectOfType<TimeManager>();
            _smm = Object.FindObjectOfType<SlowMotionManager>();
        }

        private void PerformSlowMotion()
        {
            var customData = new SlowMotionData()
            {
                duration = duration.Value,
                autoStop = autoStop.Value,
                slowDownFactor = slowDownFactor.Value
            };

            // The delay runs as a coroutine, so Enable fires after delay seconds. If the state
            // exits first, PlayMaker stops the coroutine and Enable is never called.
            StartCoroutine(DelaySlowMotion(delay.Value, useDefaults.Value ? null : customData));
        }

        private bool Allowed()
        {
            if (useInMultiplayer.Value)
            {
                return true;
            }
            // This requires a StoryManager in the scene unless useInMultiplayer is set.
            return _storyManager.PlayersInGame == 1;
        }

        private IEnumerator DelaySlowMotion(float seconds, SlowMotionData smd)
        {
            yield return new WaitForSeconds(seconds);
            _smm.Enable(smd);
        }
    }
}
