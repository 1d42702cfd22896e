/*
 * For the life of the state, adds a BarrelRunTarget to the target player that names this player as
 * the runner, and destroys that component on exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class PerformingBarrelRun : PlayerStateAction
{
    [CheckForComponent(typeof(PlayerController), typeof(BarrelProperties))]
    public FsmGameObject targetPlayer;

    PlayerController _targetPlayerCtrl;
    BarrelRunTarget _barrelRunTarget;

    public override void OnEnter()
    {
    	_targetPlayerCtrl = targetPlayer.Value.GetComponent<PlayerController>();
        // Each entry adds a new component, and the reference kept here is the one OnExit destroys.
        _barrelRunTarget = _targetPlayerCtrl.gameObject.AddComponent<BarrelRunTarget> ();
        _barrelRunTarget.runner = playerCtrl;
    }

	public override void OnExit()
	{
        Object.Destroy (_barrelRunTarget);
	}
}
