/*
 * Every frame, places the player object at the owner's BoneFollower position plus an offset, with
 * the offset's X mirrored when the owner faces left. Each time the owner's facing changes, it also
 * negates the player's Y rotation once.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class BarrelSnapSmooth : PlayerStateAction
{
    public FsmGameObject player;
    public FsmVector3 offset;

    private BoneFollower follower;
    private bool hasFlipped;
    private bool lastFaceWasRight;

    public override void Reset()
    {
        player = null;
        hasFlipped = false;
        lastFaceWasRight = true;
    }

    public override void OnEnter()
    {
        follower = playerCtrl.gameObject.GetComponentInChildren<BoneFollower>();
        lastFaceWasRight = playerCtrl.facingRight;
    }

    public override void OnUpdate()
    {
        bool changedFaceSide = !playerCtrl.facingRight;

        Vector3 finalOffset = changedFaceSide
            ? new Vector3(-offset.Value.x, offset.Value.y, offset.Value.z)
            : offset.Value;

        player.Value.transform.position = follower.transform.position + finalOffset;

        // The test is true when the facing differs from the last recorded side. For example, last
        // facing right and now facing left gives true ^ true, which negates to true, so Y is
        // negated once and left is recorded.
        if (!(changedFaceSide ^ lastFaceWasRight))
        {
            lastFaceWasRight = !changedFaceSide;
            var localRotation = player.Value.transform.rotation.eulerAngles;
            player.Value.transform.rotation =
                Quaternion.Euler(localRotation.x, -localRotation.y, localRotation.z);
        }
    }
}
