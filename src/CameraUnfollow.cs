/*
 * On entry, finds the scene's CameraController, tells it to stop following the PlayerController on
 * the chosen owner object, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/Camera")]
public class CameraUnfollow : PlayerStateAction
{
    [CheckForComponent(typeof(PlayerController))]
    public FsmOwnerDefault player;

    public CameraUnfollow()
    {
    }

    public override void OnEnter()
    {
        PlayerController p = Fsm.GetOwnerDefaultTarget(player).GetComponent<PlayerController>();
        CameraController controller = GameObject.FindObjectOfType<CameraController>();
        controller.UnfollowPlayer(p);
        Finish();
    }
}
