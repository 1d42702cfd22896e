/*
 * Resolves the chosen owner's PlayerController and passes the damage and delay to the
 * DamageManager singleton, then finishes. Reset leaves delay untouched.
 */
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using ZalveLor;



[ActionCategory("ZalveLor")]
public class ApplyDamage : PlayerDamageStateAction
{
	public FsmOwnerDefault player;
	public FsmFloat damage;
	public FsmFloat delay = 0;

	public override void Reset ()
	{
		player = null;
		damage = 0f;
	}

	public override void OnEnter ()
	{
		var playerCtrl = Fsm.GetOwnerDefaultTarget (player).GetComponent<PlayerController>(); 


		DamageManager.Instance.Apply(playerCtrl, damage.Value, delay.Value);

		Finish ();
	}

}
