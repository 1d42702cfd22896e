/*
 * Makes the main camera's CameraController follow the PlayerController on the chosen owner-default
 * object, then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Camera")]
public class CameraFollow : PlayerStateAction {

	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault player;
	
	public override void OnEnter () {
		PlayerController playerController = Fsm.GetOwnerDefaultTarget (player).GetComponent<PlayerController>();
		CameraController cameraController = Camera.main.GetComponent<CameraController> ();
		
		cameraController.FollowPlayer (playerController);
		
		Finish ();
	}
}
