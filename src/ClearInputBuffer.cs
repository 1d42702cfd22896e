/*
 * On entry, fetches the player's BaseInputController and calls clearBuffer with the olderThan
 * value. The action does not finish itself.
 */
using ZalveLor;
using HutongGames.PlayMaker;

[ActionCategory ("ZalveLor")]
public class ClearInputBuffer : PlayerStateAction
{
	public FsmFloat olderThan;

	public ClearInputBuffer()
	{
	}

	public override void Reset()
	{
		olderThan = 0f;
	}

	public override void OnEnter()
	{
		BaseInputController inputController = playerCtrl.GetComponent<BaseInputController>();
		inputController.clearBuffer( olderThan.Value );
	}
}
