namespace ZalveLor
{
	/// <summary>
	/// Unlike FacingBasedSign, the stored sign is kept, so a facing-left target simply negates it (a facing-right one when sameFacing is false):
	/// -3 becomes 3.
	/// </summary>
	public class FacingBasedSignNoAbs : PlayerStateAction
	{
		[HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
		public HutongGames.PlayMaker.FsmOwnerDefault target;

		public HutongGames.PlayMaker.FsmBool sameFacing;

		public HutongGames.PlayMaker.FsmVector3 value;

		public HutongGames.PlayMaker.FsmVector3 saveInto;

		private PlayerController _target;

		public override void OnEnter()
		{
			_target = base.Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			UnityEngine.Vector3 value = this.value.Value;
			value.x = ((_target.facingRight != sameFacing.Value) ? (0f - value.x) : value.x);
			// The result goes to saveInto and the source value is left untouched.
			saveInto.Value = value;
			Finish();
		}
	}
}
