/*
 * While the state is active, listens to the player's LifeChanged event. It sends deathEvent
 * whenever the reported life is at or below deathLifeThreshold.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class PlayerDamageStateAction:PlayerStateAction
	{
		public FsmFloat deathLifeThreshold;
		public FsmEvent deathEvent;

		public override void OnEnter()
		{
			playerCtrl.LifeChanged += OnLifeChanged;
		}

		public override void OnExit()
		{
			if (playerCtrl == null) return;
			playerCtrl.LifeChanged -= OnLifeChanged;
		}

		private void OnLifeChanged(object sender, LifeChangedEventArgs e)
		{
			if (e.player.life <= deathLifeThreshold.Value) {
				Fsm.Event(deathEvent);
			}
		}
	}
}
