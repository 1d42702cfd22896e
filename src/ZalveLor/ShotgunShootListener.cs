/*
 * Shotgun variant of the shoot listener: it reads the player's version name on entry and finishes
 * without listening when that name is "Normal" or a fatality weapon blocks shooting. Otherwise a
 * gadget press either fires shootEvent and finishes or plays a dry sound.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
namespace ZalveLor
{
	public class ShotgunShootListener : PlayerStateAction
	{
		public AudioClip drySound;

		public FsmEvent shootEvent;
		public FsmBool denyIfFatalityWeapon;

		private AudioManager _am;

		private string _playerVersion;


		public override void OnEnter()
		{
			this._am = UnityEngine.Object.FindObjectOfType<AudioManager>();
			this._playerVersion = this.playerCtrl.GetCurrentPlayerVersion().versionName;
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
			// The version is read once in OnEnter, so a change during the state is not seen.
			if (this._playerVersion == "Normal")
			{
				base.Finish();
				return;
			}
			if (this.playerCtrl.inputCtrl.getInputDown(InputManager.InputAction.Gadget))
			{
				// A locked shotgun or zero or fewer bullets plays the dry sound and keeps
				// listening.
				if (!this.playerCtrl.shotgunUnlocked || this.playerCtrl.Bullets <= 0)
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
