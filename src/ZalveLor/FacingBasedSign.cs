/*
 * Rewrites value's x in place, keeping its magnitude but giving it a sign that follows the
 * target's facing: positive for right, negative for left. The sign is flipped again when
 * sameFacing is false. A missing target object or controller logs an error and finishes.
 */
namespace ZalveLor
{
	public class FacingBasedSign : PlayerStateAction
	{
		[HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
		public HutongGames.PlayMaker.FsmOwnerDefault target;

		public HutongGames.PlayMaker.FsmBool sameFacing;

		public HutongGames.PlayMaker.FsmVector3 value;

		private PlayerController _target;

		public override void OnEnter()
		{
			UnityEngine.GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(target);
			if (ownerDefaultTarget == null)
			{
				UnityEngine.Debug.LogError(LogTag + "targetObj is null");
				Finish();
				return;
			}
			_target = ownerDefaultTarget.GetComponent<PlayerController>();
			if (_target == null)
			{
				UnityEngine.Debug.LogError(LogTag + "_target is null");
				Finish();
			}
			else
			{
				UnityEngine.Vector3 value = this.value.Value;
				// For example, an x of -3 becomes 3 when the target faces right and stays -3 when
				// it faces left.
				value.x = ((!_target.facingRight) ? (0f - UnityEngine.Mathf.Abs(value.x)) : UnityEngine.Mathf.Abs(value.x));
				if (!sameFacing.Value)
				{
					value.x *= -1f;
				}
				this.value.Value = value;
			}
		}
	}
}
