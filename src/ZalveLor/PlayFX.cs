/*
 * Restarts a named child of the player's FXManager by deactivating and then reactivating it, so it
 * replays even when already active.
 */
using ZalveLor.FX;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class PlayFX:PlayerStateAction
	{
		public string effect;

		public override void OnEnter()
		{
			FXManager fxManager = playerCtrl.GetComponentInChildren<FXManager>();

			if (fxManager != null)
			{
				fxManager.transform.Find(effect).gameObject.SetActive(false);
				fxManager.transform.Find(effect).gameObject.SetActive(true);
			}
		}
	}
}
