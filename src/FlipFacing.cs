/// <summary>
/// Inverts the owning player's facing flag once on entry, then finishes.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class FlipFacing : PlayerStateAction
{
	public override void OnEnter()
	{
		playerCtrl.facingRight = !playerCtrl.facingRight;
		Finish();
	}
}
