/*
 * On entering, gets the target's PlayerController, finds a VisibilityCtrl on it or its children,
 * and sends ifVisible or ifNotVisible according to its Visible flag.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ZalveLor;

namespace ZalveLor
{
	public class IsVisible : PlayerStateAction
	{
		[CheckForComponent(typeof(VisibilityCtrl), typeof(PlayerController))]
		public FsmOwnerDefault target;

		public FsmEvent ifVisible;

		public FsmEvent ifNotVisible;

		private PlayerController _playerCtrl;

		private VisibilityCtrl _visibilityCtrl;

		public override void OnEnter()
		{
			_playerCtrl = base.Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			_visibilityCtrl = _playerCtrl.GetComponentInChildren<VisibilityCtrl>();
			base.Fsm.Event(_visibilityCtrl.Visible ? ifVisible : ifNotVisible);
		}
	}
}
