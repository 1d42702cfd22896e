/*
 * Marks the player as having jumped on entering the state, then finishes at once.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class Jump : PlayerStateAction
{
	public override void OnEnter()
	{
		playerCtrl.didJump = true;
		Finish();
	}
}
