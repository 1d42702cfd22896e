/*
 * Copies the configured laying side onto the player controller when the state is entered.
 */
using HutongGames.PlayMaker;

public class Laying : PlayerStateAction
{
	public enum Side
	{
		Stomach,
		Back,
		None
	}

	public Side side;

	public override void OnEnter()
	{
		playerCtrl.laying = side;
	}

	public override void OnExit()
	{
	}
}
