/*
 * Heals the PlayerController held in player by amount, caps its life at maxLife, and then finishes
 * at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/PlayerCtrl")]
public class CurePlayer : FsmStateAction
{
	[ObjectType(typeof(PlayerController))]
	public FsmObject player;
	public FsmFloat amount;

	public override void Reset()
	{
		player = null;
		amount = 0f;
	}

	public override void OnEnter()
	{
        var p = player.Value as PlayerController;

        var prevLife = p.life;
        // For example, life 80 plus amount 30 with maxLife 100 gives Min(110, 100), which is 100.
        p.life = Mathf.Min(p.life + amount.Value, p.maxLife);

		Finish();
	}
}
