/*
 * Sets the owning player's facing from the sign of another object's rigidbody x velocity, once or
 * every frame. The facing is inverted when sameFacing is false.
 */
namespace ZalveLor
{
	public class FaceVelocity : PlayerStateAction
	{
		public HutongGames.PlayMaker.FsmOwnerDefault movingTarget;

		public HutongGames.PlayMaker.FsmBool sameFacing;

		public HutongGames.PlayMaker.FsmBool everyFrame;

		private PlayerController _target;

		public override void OnEnter()
		{
			_target = base.Fsm.GetOwnerDefaultTarget(movingTarget).GetComponent<PlayerController>();
			UpdateFacing();
			if (!everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			UpdateFacing();
		}

		private void UpdateFacing()
		{
			// A velocity.x of 0 counts as moving left.
			if (_target.rigidbody.velocity.x > 0f)
			{
				playerCtrl.facingRight = true;
			}
			else
			{
				playerCtrl.facingRight = false;
			}
			// When sameFacing is false, the player ends up facing away from the motion.
			if (!sameFacing.Value)
			{
				playerCtrl.facingRight = !playerCtrl.facingRight;
			}
		}
	}
}
