/*
 * PlayMaker action that watches, on entry and every update, for the gadget button going down, then
 * fires shootEvent or plays a dry sound. It finishes at once when denyIfFatalityWeapon is set and
 * the fatality slot holds anything, and it finishes after sending shootEvent.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
	public class ShootListener : PlayerStateAction
	{
		public WeaponsManager.WeaponType targetWeapon;public AudioClip drySound;
		public FsmEvent shootEvent;
		public FsmBool denyIfFatalityWeapon;

		private AudioManager _am;


		public override void OnEnter()
		{
			this._am = UnityEngine.Object.FindObjectOfType<AudioManager>();
			this.CheckShoot();
		}

		public override void OnUpdate()
		{
			this.CheckShoot();
		}

		private void CheckShoot()
		{
			if (this.denyIfFatalityWeapon.Value && this.playerCtrl.FatalityWeaponSlot.HasAny())
			{
				base.Finish();
				return;
			}
			if (this.playerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Gadget))
			{
				// A press is ignored when the inventory lacks targetWeapon or it is not allowed;
				// with zero or fewer bullets the dry sound plays and the action keeps listening.
				WeaponCtrl weaponByName = this.playerCtrl.WeaponInventoryCtrl.GetWeaponByName(this.targetWeapon);
				if (weaponByName == null)
				{
					return;
				}
				if (!weaponByName.allowed)
				{
					return;
				}
				if (this.playerCtrl.Bullets <= 0)
				{
					this._am.Play(this.drySound, 1f, 0f, 0f, 1f, this.playerCtrl.transform.position, 0);
				}
				else
				{
					base.Fsm.Event(this.shootEvent);
					base.Finish();
				}
			}
		}
	}
}
