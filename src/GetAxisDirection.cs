/// <summary>
/// Writes the player's front and back directions, as InputListener.AxisDirection values, into two
/// FSM enum variables based on the facing flag, then finishes.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class GetAxisDirection : PlayerStateAction
{
	[HutongGames.PlayMaker.ObjectType(typeof(InputListener.AxisDirection))]
	public HutongGames.PlayMaker.FsmEnum frontDirection;

	[HutongGames.PlayMaker.ObjectType(typeof(InputListener.AxisDirection))]
	public HutongGames.PlayMaker.FsmEnum backDirection;

	private BaseInputController inputCtrl;

	public override void Reset()
	{
		frontDirection = null;
		backDirection = null;
	}

	public override void OnEnter()
	{
		// Facing right stores enum value 0 as front and 1 as back; facing left swaps them.
		int value = (playerCtrl.facingRight ? 0 : 1);
		frontDirection.Value = (InputListener.AxisDirection)value;
		int value2 = (playerCtrl.facingRight ? 1 : 0);
		backDirection.Value = (InputListener.AxisDirection)value2;
		Finish();
	}
}
