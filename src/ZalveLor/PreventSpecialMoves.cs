/*
 * Blocks special moves while this player state is active and allows them again on exit.
 */
using DarkTonic.MasterAudio;
using Rewired;
using UnityEngine;

namespace ZalveLor
{
	public class PreventSpecialMoves : PlayerStateAction
	{
		public override void OnEnter()
		{
			playerCtrl.canPerformSpecialMoves = false;
		}

		public override void OnExit()
		{
			playerCtrl.canPerformSpecialMoves = true;
		}
	}
}
