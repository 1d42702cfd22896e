/*
 * Hands this player's place in the camera's target list to another player while the state runs. On
 * entry the new target is added and this player is removed. On exit the swap is reversed, or, with
 * resetOnExit off, both players are written to FSM variables and the camera list is left as it is.
 * If this player is not already a camera target, the whole action does nothing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

public class SetCameraTarget : PlayerStateAction {
    [CheckForComponent(typeof(PlayerController))]
    public FsmGameObject newTarget;
    [CheckForComponent(typeof(PlayerController))]
    public FsmOwnerDefault resetTarget;
    public FsmBool resetOnExit = true;
    public FsmGameObject newTargetVariable;
    public FsmGameObject resetTargetVariable;

    private PlayerController _newTarget;
    private PlayerController _resetTarget;
    private CameraController _cc;
    private bool _ignore;

    public override void OnEnter() {
        _cc = UnityEngine.Object.FindObjectOfType<CameraController>();
        _ignore = false;
        // _ignore also stops OnExit from touching the list when entry was skipped.
        if (!_cc.targetPlayers.Contains(playerCtrl)) {
            _ignore = true;
            Finish();
            return;
        }
        
        
        _newTarget = newTarget.Value.GetComponent<PlayerController>();
        _resetTarget = Fsm.GetOwnerDefaultTarget(resetTarget).GetComponent<PlayerController>();

        if (_cc == null) {
            Debug.Log("SetCameraTarget - CameraController is null");
            return;
        }
        
        if (_newTarget == null) {
            Debug.Log("SetCameraTarget - _newTarget is null");
            return;
        }

        _cc.targetPlayers.Add(_newTarget);
        _cc.targetPlayers.Remove(playerCtrl);
    }

    public override void OnExit() {
        if (_ignore) return;
        // With resetOnExit off, both players are stored in FSM variables for a later
        // ResetCameraTarget, and the camera stays on the new target.
        if (!resetOnExit.Value) {
            newTargetVariable.Value = _newTarget.gameObject;
            resetTargetVariable.Value = _resetTarget.gameObject;
            return;
        }
        // The order mirrors entry: the owner goes back in and the new target comes out.
        _cc.targetPlayers.Add(playerCtrl);
        _cc.targetPlayers.Remove(_newTarget);
    }
}
