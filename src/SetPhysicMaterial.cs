/*
 * Swaps the player's main collider material for the chosen one while the state is active. The
 * material in place at entry is kept in _currentMat and restored on exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class SetPhysicMaterial : PlayerStateAction
{
    [ObjectType(typeof(PhysicMaterial))]
    public FsmObject physicMaterial;

    PhysicMaterial _currentMat;

	public override void OnEnter()
    {
        _currentMat = playerCtrl.MainCollider.material;
        playerCtrl.MainCollider.material = (PhysicMaterial)physicMaterial.Value;
	}

    public override void OnExit()
    {
        playerCtrl.MainCollider.material = _currentMat;
    }
}
