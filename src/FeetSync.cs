using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class FeetSync : PlayerStateAction {

    private Spine.Unity.BoneFollower boneFollower;
    private Vector3 lastPosition;

    public override void Reset() { }

    public override void OnEnter() {
        // Single requires exactly one bone follower whose name contains FeetTarget, otherwise it
        // throws.
        boneFollower = playerCtrl.GetComponentsInChildren<Spine.Unity.BoneFollower>().Where(bf => bf.name.Contains("FeetTarget")).Single();
        this.lastPosition = boneFollower.transform.position;
        pullPlayer();
    }

    public override void OnUpdate() {
        pullPlayer();
    }

    public override void OnExit() { }

    private void pullPlayer() {
        Vector3 currentPosition = boneFollower.transform.position;
        // The player is moved by the opposite of the foot bone's movement, so the feet stay
        // planted. lastPosition is set on entering the state, so the first call does not move the
        // player.
        playerCtrl.transform.position += this.lastPosition - currentPosition;
        this.lastPosition = currentPosition;
    }
}
