/*
 * Stops the main camera following the player while the state is active. OnEnter unfollows and
 * finishes at once. OnExit, which runs when the state is left, makes the camera follow the same
 * player again.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Camera")]
public class CameraTempUnfollow : PlayerStateAction {

	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault player;

	/// <summary>
	/// Cached so OnExit acts on the same controllers that OnEnter found.
	/// </summary>
	private PlayerController _playerCtrl;
	private CameraController _cameraCtrl;
	
	public override void OnEnter () {
		_playerCtrl = Fsm.GetOwnerDefaultTarget (player).GetComponent<PlayerController>();
		_cameraCtrl = Camera.main.GetComponent<CameraController> ();
		
		_cameraCtrl.UnfollowPlayer (_playerCtrl);
		
		Finish ();
	}

	public override void OnExit()
	{
		_cameraCtrl.FollowPlayer(_playerCtrl);
	}
}
