/*
 * Sets the chosen fighter's life to the given percentage of its current value and finishes. A
 * percentage of 25 turns a life of 80 into 20, so the value is the share kept, not the share
 * removed.
 */
using HutongGames.PlayMaker;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using ZalveLor;





[ActionCategory("ZalveLor")]





public class ApplyPercentageDamage : PlayerDamageStateAction
{

	public FsmOwnerDefault player;

	[HasFloatSlider(1,100)]
	public FsmFloat percentage;

	public override void Reset()
	{
		player = null;
		percentage = 0f;
	}


	public override void OnEnter()
	{
		var playerCtrl = Fsm.GetOwnerDefaultTarget(player).GetComponent<PlayerController>();

		playerCtrl.life = playerCtrl.life * (percentage.Value / 100f);


		Finish();
	}


}
