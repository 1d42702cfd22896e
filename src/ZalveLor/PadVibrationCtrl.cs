/*
 * Rumbles the player's Rewired controller on combo hits and on hits that deal damage, each case
 * with its own switch, level and duration, by handling HitCtrl and ComboCtrl events.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Rewired;

namespace ZalveLor
{
	public class PadVibrationCtrl : PlayerBehaviour
	{
		[FormerlySerializedAs("Hit Settings")]
		public bool enableVibrationOnHit;
		
		public float hitVibrationLevel;
		public float hitVibrationDuration;

		[FormerlySerializedAs("Damage Settings")]
		public bool enableVibrationOnDamage;
		
		public float damageVibrationLevel;
		public float damageVibrationDuration;
		
		private Rewired.Player _p;

		void OnEnable()
		{
			// The Rewired player is looked up again on each enable from PlayerCtrl.playerID.
			_p = ReInput.players.GetPlayer(this.PlayerCtrl.playerID);
			
			PlayerCtrl.HitCtrl.Hit += OnHit;
			PlayerCtrl.ComboCtrl.ComboHit += OnComboHit;
		}
		
		void OnDisable()
		{
			PlayerCtrl.HitCtrl.Hit -= OnHit;
			PlayerCtrl.ComboCtrl.ComboHit -= OnComboHit;
		}

		void OnComboHit(object sender, ComboStepEventArgs e)
		{
			if (!this.enableVibrationOnHit)
				return;

			// Motors 0 and 1 get the same level and duration.
			this._p.SetVibration (0, this.hitVibrationLevel, this.hitVibrationDuration);
			this._p.SetVibration (1, this.hitVibrationLevel, this.hitVibrationDuration);
		}

		void OnHit(object sender, HitEventArgs e)
		{
			// Hits with zero or negative damage never rumble.
			if (e.damage <= 0F)
				return;

			if (!this.enableVibrationOnDamage)
				return;

			this._p.SetVibration (0, this.damageVibrationLevel, this.damageVibrationDuration);
			this._p.SetVibration (1, this.damageVibrationLevel, this.damageVibrationDuration);
		}
	}
}
