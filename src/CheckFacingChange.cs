/*
 * While the state is active, fires eventIfChanged each time the target player's FacingChanged
 * event is raised, subscribing in OnEnter and unsubscribing in OnExit.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ZalveLor;

public class CheckFacingChange : PlayerStateAction
{
	[CheckForComponent(typeof(PlayerController))]
    public FsmOwnerDefault targetPlayer;
    public FsmEvent eventIfChanged;

    private PlayerController _targetPlayer;

    public override void OnEnter()
    {
        // The result is used without a null check; the target must carry a PlayerController, which
        // CheckForComponent asks for in the editor.
        this._targetPlayer = this.Fsm.GetOwnerDefaultTarget(this.targetPlayer).GetComponent<PlayerController>();
        this._targetPlayer.FacingChanged += this.FacingChanged;
    }

    private void FacingChanged(object sender, EventArgs e)
    {
        this.Fsm.Event(this.eventIfChanged);
    }

    public override void OnExit()
    {
        this._targetPlayer.FacingChanged -= this.FacingChanged;
    }
}
