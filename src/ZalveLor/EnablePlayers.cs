/*
 * Sets whether players are enabled through the scene's PlayersManager on entry, caching the
 * previous setting. On exit it can restore that setting when resetOnExit is set. Nothing happens
 * if no manager is found.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class EnablePlayers : FsmStateAction
	{
		public FsmBool enable;
		public FsmBool resetOnExit;

		private PlayersManager _pm;
		private bool _cachedEnabled;

		public override void OnEnter()
		{
			_pm = Object.FindObjectOfType<PlayersManager>();
			if (_pm) {
				_cachedEnabled = _pm.PlayersEnabled();
				_pm.EnablePlayers(enable.Value);
			}
		}

		public override void OnExit()
		{
			if (resetOnExit.Value && _pm) {
				_pm.EnablePlayers(_cachedEnabled);
			}
		}
	}
}
