/// <summary>
/// Inverts the facing flag of the PlayerController on the chosen target, which is the FSM owner by
/// default, rather than on the owning player, then finishes.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class FlipFacingExt : PlayerStateAction
{
	[HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
	public HutongGames.PlayMaker.FsmOwnerDefault target;

	private PlayerController _target;

	public override void OnEnter()
	{
		// The target is looked up again on every entry.
		_target = base.Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
		_target.facingRight = !_target.facingRight;
		Finish();
	}
}
