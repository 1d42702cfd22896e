/*
 * PlayMaker action that, on entry, configures the ZalveLor.SheepSlime component on the projectile
 * object with the owning player, the x of velocity as its speed, and the duration.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class SheepSlime : PlayerStateAction {
	public FsmGameObject projectile;
	public FsmVector3 velocity;
	public FsmFloat duration;

	public override void Reset()
	{
		this.projectile = null;
		this.velocity = null;
	}

	public override void OnEnter()
	{
		ZalveLor.SheepSlime slime = projectile.Value.GetComponent<ZalveLor.SheepSlime>();
		// A projectile without the component only logs a message; neither path calls Finish.
		if (slime == null) {
			Debug.Log ("Expected slime, got non-slime.");
			return;
		}
		slime.playerCtrl = this.playerCtrl;
		slime.speed = this.velocity.Value.x;
		slime.duration = this.duration.Value;
		
	}
}
