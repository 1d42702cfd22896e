using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Drag game object to set the directed object, set the time to jump playable to
/// </summary>
public class SetPlayableTime : FsmStateAction {
    public FsmGameObject playableOwner;
	public FsmFloat time;

	PlayableDirector _playable;
    
    public override void OnEnter() {
        Init();
        SetTime();
    }

    void Init() {
        _playable = playableOwner.Value.GetComponentInChildren<PlayableDirector>();
        if (_playable != null) return;
        Debug.Log("SetPlayableTime - " + Fsm.ActiveStateName + " - Playable is null, aborting.");
        Finish();
    }

    void SetTime() {
        if (_playable == null) return;
        // The timeline only ever jumps forward: a director already past the given time is left as
        // it is.
        if (_playable.time < time.Value) {
            _playable.time = time.Value;
        }
    }
}
