/*
 * While the state is active, disables the player's HitCollider at the chosen position and
 * re-enables it on exit. If none matches, nothing changes. If several match, SingleOrDefault
 * throws.
 */
using UnityEngine;
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DisableHitCollider : PlayerStateAction {
	public HitCollider.Position hitCollider;

	private HitCollider hitController;

	public override void OnEnter()
	{
		HitCollider[] hits = playerCtrl.GetComponentsInChildren<HitCollider>();
		hitController = hits.SingleOrDefault(controller => controller.position == hitCollider);

		if (hitController != null){
			hitController.enabled = false;
		}
	}
	
	public override void OnExit(){
		if (hitController != null) {
			hitController.enabled = true;
		}
	}
}
