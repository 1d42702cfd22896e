/*
 * Waits for the Timeline on a PlayableDirector found under the chosen owner to reach the end of
 * its asset, then sends finishEvent and finishes. If no director is found, or it is not playing
 * when the wait starts, the action finishes without sending the event.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class WaitPlayableEnd : FsmStateAction {

	[CheckForComponent(typeof(PlayableDirector))]
	public FsmOwnerDefault playableOwner;
	public FsmEvent finishEvent;

	PlayableAsset _clip;
	Coroutine _waiter;
	GameObject _owner;
	PlayableDirector _playable;
	
	public override void OnEnter() {
		_owner = Fsm.GetOwnerDefaultTarget(playableOwner);
		_playable = _owner.GetComponentInChildren<PlayableDirector>();
		if (_playable == null) {
			Debug.LogFormat("WaitPlayableEnd - No PlayableDirector found on object named \"{0}\"", _owner.name);
			Finish();
			return;
		}
		
		_clip = _playable.playableAsset;
		_waiter = StartCoroutine(WaitForTimeline());
	}

	IEnumerator WaitForTimeline() {
		var isNotPlaying = _playable.state != PlayState.Playing;
		if (isNotPlaying) {
			Finish();
			yield break;
		}
		
		var playing = true;
		while (playing) {
			yield return null;
			// Checked once per frame. With a duration of 3.0, the loop goes on at time 2.98 and
			// stops once time reaches 3.0.
			playing = _clip.duration > _playable.time;
		}

		Fsm.Event(finishEvent);
		Finish();
	}
}
