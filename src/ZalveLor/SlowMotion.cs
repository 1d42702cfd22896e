using HutongGames.PlayMaker;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.PostProcessing;

namespace ZalveLor
{
    /// <summary>
    /// Enables the SlowMotionManager, which slows part of the time for a few seconds, depending on the parameters sent.
    /// </summary>
    public class SlowMotion : PlayerStateAction
    {
        public FsmBool useUnscaledTime = false;

        /// <summary>
        /// If this option is not null, during the slow motion effecta screen effect will be displayed to highlight the moment.
        /// this effect can be changed in the SlowMotionManager component.
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("If this option is not null, during the slow motion effecta screen effect will be displayed to highlight the moment.this effect can be changed in the SlowMotionManager component.")]
        public FsmBool showScreenEffect = false;

        public SlowMotionProfile profile;

        /// <summary>
        /// Check this to use default SlowMotionManager parameters
        /// which you can directly tweak in the component
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("Check this to use default SlowMotionManager parameterswhich you can directly tweak in the component")]
        public FsmBool useDefaults;

        /// <summary>
        /// If this option is checked the slow motion will stop automatically after <duration> seconds.
        /// If not, duration will be ignored and it must be stopped when desired using the action
        /// SlowMotionDisable. This last
        /// method is not recommended though, it can lead to some bugs.
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("If this option is checked the slow motion will stop automatically after <duration> seconds. If not, duration will be ignored and it must be stopped when desired using the action SlowMotionDisable. This lastmethod is not recommended though, it can lead to some bugs.")]
        public FsmBool autoStop;

        public FsmBool changePostProcessingProfile = false;
        public PostProcessingProfile overrideProfile;
        public FsmFloat profileTransitionTime = 0.3f;
        /// <summary>
        /// If slow motion is already occurring and this value is checked, then this action won't do anything.
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("If slow motion is already occurring and this value is checked, then this action won't do anything.")]
        public FsmFloat duration;

        public FsmFloat slowDownFactor = 0.5f;
        public FsmFloat delay = 0f;

        public FsmBool useInMultiplayer = false;

        [ArrayEditor(typeof(ZalveLor.Conditions.GameObjectCondition))]
        public FsmArray conditions;

        public FsmBool disableOnExit;
        public FsmBool debug = false;

        private PlayersManager _pm;

        /// <summary>
        /// When PlayersManager is missing, Allowed() permits slow motion for any player count.
        /// </summary>
        public override void OnEnter()
        {
            _pm = PlayersManager.Instance;
            if(_pm == null)
            {
                Debug.Log($"{LogTag}PlayersManager is null, slow motion is gonna be always allowed");
            }
            if (Allowed())
            {
                PerformSlowMotion();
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

        /// <summary>
        /// The disable call only happens when disableOnExit is set. Otherwise the effect runs until
        /// autoStop or an explicit disable.
        /// </summary>
        public override void OnExit()
        {
            if (disableOnExit.Value)
            {
                SlowMotionManager.Instance.Disable();
            }
        }

        private void PerformSlowMotion()
        {
            // Passing null data makes SlowMotionManager use its own default parameters. In that
            // case every field of this action except profile is ignored.
            var customData = useDefaults.Value ? null : new SlowMotionData()
            {
                duration = duration.Value,
                autoStop = autoStop.Value,
                slowDownFactor = slowDownFactor.Value,
                delay = delay.Value,
                showScreenEffect = showScreenEffect.Value,
                overrideProfile = overrideProfile,
                profileFadeTime = profileTransitionTime.Value
            };

            if (debug.Value)
            {
                Debug.Log($"Slow motion data in PlayMaker Action:\n{customData}");
            }

            // Conditions are checked only after the player-count check in OnEnter. Both must pass
            // for slow motion to start.
            if (ConditionsVerified())
            {
                SlowMotionManager.Instance.Enable(customData, profile);
            }
            else
            {
                Debug.Log($"SlowMotion - Conditions not verified, slow motion skipped.");
            }
        }

        /// <summary>
        /// Every condition must pass. An empty array passes, because All is true on no elements.
        /// Each condition is checked against this player's GameObject.
        /// </summary>
        private bool ConditionsVerified()
        {
            return conditions.Values.Cast<ZalveLor.Conditions.GameObjectCondition>()
                .All(c => c.Check(null, playerCtrl.gameObject));
        }

        /// <summary>
        /// Slow motion is allowed when useInMultiplayer is set, or when exactly one player is in
        /// game. If there is no PlayersManager, it is also allowed.
        /// </summary>
        private bool Allowed()
        {
            if (useInMultiplayer.Value)
            {
                return true;
            }
            if (_pm != null)
            {
                return _pm.GetPlayersInGame() == 1;
            }
            return true;
        }
    }
}
