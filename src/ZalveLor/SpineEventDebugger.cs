/*
 * Logs Spine animation state events and plays a fixed jump sequence to watch them. Awake finds the
 * child SkeletonAnimation. Start hooks start, complete, end and interrupt handlers that log each
 * animation's name after LogTag, then runs a coroutine on track 0 through four clips: jump start,
 * a looping mid-air clip for three seconds, the landing, and getting up.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace ZalveLor
{
    public class SpineEventDebugger : BaseBehaviour
    {
        private SkeletonAnimation _skeletonAnimation;

        /// <summary>
        /// Reads the state on every access, so it needs Awake to have found a SkeletonAnimation.
        /// </summary>
        private AnimationState AnimationState
        {
            get { return _skeletonAnimation.state; }
        }

        private void Awake()
        {
            _skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        }

        private IEnumerator Tester()
        {
            AnimationState.SetAnimation(0, "JUMP_1_START", false);

            // AnimationEnd is the end time of the current entry's animation in seconds and serves
            // as the wait before the next clip; WaitForSeconds follows timeScale.
            yield return new WaitForSeconds(AnimationState.GetCurrent(0).AnimationEnd);

            // Looping is on here, so the mid-air clip repeats until it is replaced after the fixed
            // three seconds.
            AnimationState.SetAnimation(0, "JUMP_2_MID", true);

            yield return new WaitForSeconds(3f);

            AnimationState.SetAnimation(0, "A_LAND", false);

            yield return new WaitForSeconds(AnimationState.GetCurrent(0).AnimationEnd);

            AnimationState.SetAnimation(0, "A_LAND_UP", false);

            yield return new WaitForSeconds(AnimationState.GetCurrent(0).AnimationEnd);
        }

        private void Start()
        {
            AnimationState.Start += onSpineAnimationStart;
            AnimationState.Complete += onSpineAnimationComplete;
            AnimationState.End += onSpineAnimationEnd;
            AnimationState.Interrupt += onSpineAnimationInterrupted;

            StartCoroutine(Tester());
        }

        private void OnDestroy()
        {
            AnimationState.Start -= onSpineAnimationStart;
            AnimationState.End -= onSpineAnimationEnd;
            AnimationState.Interrupt -= onSpineAnimationInterrupted;
        }

        private void onSpineAnimationStart(TrackEntry entry)
        {
            Debug.LogFormat(LogTag + "Start - {0}", entry.Animation.Name);
        }

        private void onSpineAnimationComplete(TrackEntry entry)
        {
            Debug.LogFormat(LogTag + "Complete - {0}", entry.Animation.Name);
        }

        private void onSpineAnimationEnd(TrackEntry entry)
        {
            Debug.LogFormat(LogTag + "End - {0}", entry.Animation.Name);
        }

        private void onSpineAnimationInterrupted(TrackEntry entry)
        {
            Debug.LogFormat(LogTag + "Interrupted - {0}", entry.Animation.Name);
        }
    }
}
