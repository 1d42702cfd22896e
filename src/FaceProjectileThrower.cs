/// <summary>
/// Turns the owning player to face against the projectile's horizontal motion, read from the
/// projectile's PlayerController rigidbody, then finishes at once.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class FaceProjectileThrower : PlayerStateAction
{
	[HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
	public HutongGames.PlayMaker.FsmGameObject projectile;

	public override void Reset()
	{
		projectile = null;
	}

	public override void OnEnter()
	{
		PlayerController component = projectile.Value.GetComponent<PlayerController>();
		// A velocity.x of exactly 0 leaves the player facing left.
		playerCtrl.facingRight = component.rigidbody.velocity.x < 0f;
		Finish();
	}
}
