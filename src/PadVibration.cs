using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/Camera")]
public class PadVibration : PlayerStateAction
{
	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault player;
	[CheckForComponent(typeof(PlayerController))]
	public FsmGameObject enemyPlayer;
	public FsmBool allPlayers;
	public FsmFloat lowIntensity;
	public FsmFloat highIntensity;
	public FsmFloat duration;
	public FsmFloat delay;

	public override void Reset()
	{
		lowIntensity = 0.5f;
		highIntensity = 0.5f;
		duration = 0.15f;
		player = null;
	}

	public override void OnEnter()
	{
	}
}
