/*
 * While the state is active, listens to the player's Spine animation events. For each footstep
 * event, it plays a random clip from randomCollection at the player's position, at a random pitch
 * between minPitch and maxPitch. The footstep EventData is looked up once on entry and compared by
 * reference.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using Spine;

namespace ZalveLor 
{
    public class PlayFootstepSound : PlayerStateAction
    {
        public AudioClip[] randomCollection;
        public FsmFloat minPitch;
        public FsmFloat maxPitch;

    	private EventData _eventData;
        public PlayFootstepSound()
        {

        }

        public override void OnEnter()
        {
        	_eventData = playerCtrl.SkeletonAnimation.Skeleton.Data.FindEvent(SpineEvents.Footstep);
            playerCtrl.SkeletonAnimation.AnimationState.Event += OnAnimationEvent;
        }

        public override void OnExit()
        {
            // Removing the handler on exit stops footsteps from playing after the state is left.
            playerCtrl.SkeletonAnimation.AnimationState.Event -= OnAnimationEvent;
        }

        void OnAnimationEvent (TrackEntry trackentry, Spine.Event e)
        {
            if (e.Data == _eventData) {
                // The integer Random.Range excludes its upper bound, so with 3 clips the index is
                // 0, 1 or 2.
                var clip = randomCollection [Random.Range (0, randomCollection.Length)];
                var randomPitch = Random.Range (minPitch.Value, maxPitch.Value);
                AudioManager.Instance.Play (clip, 1, 0, 0, randomPitch, playerCtrl.transform.position);
            }
        }
    }
}
