/*
 * Deactivates the GameObject of the player's HitController and reactivates it on exit. This
 * happens right away for a negative delay, or in OnUpdate once the delay has passed.
 */
using UnityEngine;
using ZalveLor;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DisableHitCtrl : PlayerStateAction {
	public FsmFloat delay;

	private HitController hitCtrl;
	private float time;

	public override void Reset()
	{
		delay = 0;
	}

	public override void OnEnter()
	{
		hitCtrl = playerCtrl.GetComponentInChildren<HitController>();
		if(delay.Value >= 0){
			time = Time.time;
		} else {
			setCollidersEnabled(false);
			Finish();
		}
	}

	public override void OnExit(){
		setCollidersEnabled(true);
	}

	public override void OnUpdate(){
		// A zero delay deactivates on the first update.
		if(Time.time >= time + delay.Value){
			setCollidersEnabled(false);
			Finish();
		}
	}

	private void setCollidersEnabled(bool enable){
		hitCtrl.gameObject.SetActive(enable);
	}
}
