/*
 * Turns one player's combo lock mode on or off when the state is entered, through either the
 * override calls or the normal enable and disable calls. It can restore the earlier state on exit.
 * The player comes from PlayersManager: Player1 maps to MainPlayer, any other source to
 * SecondPlayer.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class EnableRageMode:FsmStateAction
	{
		public FsmBool enable = true;
		public FsmBool useOverride;
		public InputManager.InputSource targetPlayer;
		public FsmBool resetOnExit;

		private PlayersManager _pm;
		private PlayerController _targetPlayer;
		private bool _cachedEnabled;
		
		public override void OnEnter()
		{
			_pm = Object.FindObjectOfType<PlayersManager>();
			if (_pm != null)
			{
				_targetPlayer = targetPlayer == InputManager.InputSource.Player1 ? _pm.MainPlayer : _pm.SecondPlayer;
				if (_targetPlayer != null && _targetPlayer.ComboCtrl != null)
				{
					// Kept so OnExit can restore it; it is read from IsInLockMode even when the
					// override calls are used.
					_cachedEnabled = _targetPlayer.ComboCtrl.IsInLockMode;

					if (useOverride.Value)
					{
						if (enable.Value) {
							_targetPlayer.ComboCtrl.EnableLockModeOverride();
						}
						else {
							_targetPlayer.ComboCtrl.DisableLockModeOverride();
						}
					}
					else if (enable.Value) {
						_targetPlayer.ComboCtrl.EnableLockMode();
					}
					else {
						_targetPlayer.ComboCtrl.DisableLockMode();
					}
				}
			}
		}

		public override void OnExit()
		{
			if (resetOnExit.Value && _targetPlayer != null && (_targetPlayer.ComboCtrl != null))
			{
				if (useOverride.Value)
				{
					if (_cachedEnabled) {
						_targetPlayer.ComboCtrl.EnableLockModeOverride();
					}
					else {
						_targetPlayer.ComboCtrl.DisableLockModeOverride();
					}
				}
				else if (_cachedEnabled) {
					_targetPlayer.ComboCtrl.EnableLockMode();
				}
				else {
					_targetPlayer.ComboCtrl.DisableLockMode();
				}
			}
		}
	}
}
