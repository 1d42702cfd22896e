/*
 * Stops the PlayableDirector found on the resolved owner or its children. When no director exists
 * or no asset is assigned, it logs a message and returns without stopping anything.
 */
using UnityEngine;
using UnityEngine.Playables;
using HutongGames.PlayMaker;

/// <summary>
/// Stops current state's Timeline regardless of the designated time
/// </summary>
public class StopPlayable : HutongGames.PlayMaker.FsmStateAction
{
    [CheckForComponent(typeof(PlayableDirector))]
    public HutongGames.PlayMaker.FsmOwnerDefault playableOwner;

    private GameObject _owner;

    public override void OnEnter()
    {
        _owner = Fsm.GetOwnerDefaultTarget(playableOwner);

        // GetComponentInChildren also checks the owner itself and returns the first director it
        // finds.
        var playable = _owner.GetComponentInChildren<PlayableDirector>();

        if (playable == null)
        {
            Debug.LogFormat("PlayPlayable - Playable not found on game object named \"{0}\"", _owner.name);
            return;
        }

        var playableAsset = playable.playableAsset;

        if (playableAsset == null)
        {
            Debug.LogFormat("PlayPlayable - PlayableAsset (most likely the TimelineClip) not found on PlayableDirector so it cannot be played");
            return;
        }

        // Stop ends playback right away, whatever the director's current time.
        playable.Stop();
    }
}
