/*
 * On entering the state, finds a TitleMenuCtrl in the scene and sets whether it accepts input; if
 * none exists, nothing changes.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

namespace UnityEngine.UI
{
	public class EnableTitleMenuInput : FsmStateAction
	{
		public FsmBool enable;

		private TitleMenuCtrl _menu;

		public override void OnEnter()
		{
			_menu = Object.FindObjectOfType<TitleMenuCtrl>();
			if (_menu != null)
			{
				_menu.allowInput = enable.Value;
			}
		}
	}
}
