/// <summary>
/// Writes Vector3.right or Vector3.left into direction according to the owning player's facing. It
/// does this on entry and, when everyFrame is true (the Reset default), on every update.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class GetDirection : PlayerStateAction
{
	[HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
	public HutongGames.PlayMaker.FsmVector3 direction;

	public HutongGames.PlayMaker.FsmBool everyFrame;

	public override void Reset()
	{
		direction = UnityEngine.Vector3.zero;
		everyFrame = true;
	}

	public override void OnEnter()
	{
		SetDirection();
		if (!everyFrame.Value)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		SetDirection();
	}

	public void SetDirection()
	{
		direction.Value = (playerCtrl.facingRight ? UnityEngine.Vector3.right : UnityEngine.Vector3.left);
	}
}
