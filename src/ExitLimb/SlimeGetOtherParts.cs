/*
 * PlayMaker action that, on entry, copies the SlimeCtrl's otherSlimeParts object into
 * storeOtherParts unless that variable is set to none, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ZalveLor.CharacterSpecific;

namespace ExitLimb
{
	public class SlimeGetOtherParts : PlayerStateAction
	{
		public FsmGameObject storeOtherParts;

		private SlimeCtrl _slime;


		public override void OnEnter()
		{
			this._slime = this.playerCtrl.GetComponent<SlimeCtrl>();
			if (!this.storeOtherParts.IsNone) {
				this.storeOtherParts.Value = this._slime.otherSlimeParts;
			}
			base.Finish();
		}
	}
}
