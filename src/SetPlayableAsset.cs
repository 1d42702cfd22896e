/*
 * Loads an asset into the PlayableDirector found on the owner or its children and plays it from
 * time zero.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Playables;

public class SetPlayableAsset : FsmStateAction {
    [CheckForComponent(typeof(PlayableDirector))]
    public FsmOwnerDefault playableOwner;

    public PlayableAsset asset;

    private GameObject _owner;
    
    public override void OnEnter() {
        _owner = Fsm.GetOwnerDefaultTarget(playableOwner);
        var playable = _owner.GetComponentInChildren<PlayableDirector>();

        if (playable == null) {
            Debug.LogFormat("PlayPlayable - Playable not found on game object named \"{0}\"", _owner.name);
            return;
        }

        playable.playableAsset = asset;
        // Set before Play so playback starts at the beginning of the new asset.
        playable.initialTime = 0;
        playable.Play();
    }
}
