/*
 * Makes the player face the opposite way from another object's PlayerController, either once on
 * entry or every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ZalveLor;

public class OppositeFacing : PlayerStateAction
{
	public FsmGameObject other;

	public FsmBool everyFrame = false;

	private PlayerController _otherPlayerController;

	public override void OnEnter()
	{
		Init();
		SetFacing();
		if (!everyFrame.Value)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		SetFacing();
	}

	private void Init()
	{
		if (other.Value == null)
		{
			Debug.LogError(LogTag + "Other value is null.");
			Finish();
			return;
		}
		_otherPlayerController = other.Value.GetComponent<PlayerController>();
		if (_otherPlayerController == null)
		{
			Debug.Log(LogTag + "Player controller is null");
		}
	}

	private void SetFacing()
	{
		// The other controller is read on each call, so with everyFrame set the facing follows the
		// other player's turns.
		playerCtrl.facingRight = !_otherPlayerController.facingRight;
	}
}
