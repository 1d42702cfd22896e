/*
 * Starts the PlayableDirector found on the chosen GameObject or its children when the state is
 * entered. If there is no director, or it has no asset, it only logs. The action never calls
 * Finish.
 */
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class PlayPlayable : FsmStateAction
{
	[CheckForComponent(typeof(PlayableDirector))]
	public FsmOwnerDefault playableOwner;

	private GameObject _owner;

	public override void OnEnter()
	{
		_owner = Fsm.GetOwnerDefaultTarget(playableOwner);
		var director = _owner.GetComponentInChildren<PlayableDirector>();
		if (director == null)
		{
			Debug.LogFormat("PlayPlayable - Playable not found on game object named \"{0}\"", _owner.name);
			return;
		}

		var asset = director.playableAsset;
		if (asset == null)
		{
			Debug.LogFormat("PlayPlayable - PlayableAsset (most likely the TimelineClip) not found on PlayableDirector so it cannot be played");
			return;
		}

		director.Play();
	}
}
