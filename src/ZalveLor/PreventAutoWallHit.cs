/*
 * Stops the player's WallHitCtrl from sending events while the state is active and lets it send
 * again on exit; the lookup is cached once found.
 */
namespace ZalveLor
{
	public class PreventAutoWallHit : PlayerStateAction
	{
		public override void OnEnter()
		{
			if (this._ctrl == null)
			{
				this._ctrl = this.playerCtrl.GetComponentInChildren<WallHitCtrl>();
			}
			if (this._ctrl != null)
			{
				this._ctrl.canSendEvent = false;
			}
		}

		public override void OnExit()
		{
			if (this._ctrl != null)
			{
				this._ctrl.canSendEvent = true;
			}
		}

		private WallHitCtrl _ctrl;
	}
}
