/*
 * Runs a coroutine on the fighter's controller that, after an optional delay, changes the chosen
 * player's life every interval seconds until OnExit stops it. With damageIsPercent, life is
 * multiplied by damage, so 0.9 removes 10 percent per tick; otherwise damage is subtracted.
 */
using System.Collections;

using HutongGames.PlayMaker;

using UnityEngine;

namespace ZalveLor
{
	public class ApplyDamageOvertime : PlayerDamageStateAction
	{

		public FsmOwnerDefault player;
		public FsmFloat damage, interval;
		public FsmFloat delay = 0;
		public FsmBool damageIsPercent;
		private PlayerController _player;

		private Coroutine _c;

		public override void OnEnter()
		{
			_player = Fsm.GetOwnerDefaultTarget(player).GetComponent<PlayerController>();
			_c = playerCtrl.StartCoroutine(this.DoDamageRepeated ());
		}

		private IEnumerator DoDamageRepeated()
		{
			// Delays of 0.001 seconds or less are skipped, so the first tick happens on start.
			if (delay.Value > 0.001f)
			{
				yield return new WaitForSeconds (delay.Value);
			}

			while (true)
			{
				this._player.life = damageIsPercent.Value ? this._player.life * damage.Value : this._player.life - damage.Value;
				yield return new WaitForSeconds (interval.Value);
			}
		}

		public override void OnExit()
		{
			if (_c != null)
			{
				playerCtrl.StopCoroutine(_c);
				_c = null;
			}
		}
	}
}
